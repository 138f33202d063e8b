/*
 * Builds a payment request id by putting the product id, user id and current UTC time into a JSON
 * object and passing its printed text to DGMisc.EncodeBase64.
 */
using System;
using UnityEngine;


public class DGPayment : DGSingleton<DGPayment>
{
	#region Private Value

	#endregion

	public static string MakeFbPayRequestId(string productId, string userId)
	{
		JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
		data.AddField("productId", productId);
		data.AddField("userId", userId);
		// DateTime.ToString uses the current culture's format, which stops at seconds, so the same
		// product and user within one second give the same id.
		data.AddField("time", DateTime.UtcNow.ToString());
		return DGMisc.EncodeBase64(data.Print(false));
	}

	#region Instance Methods *

	#region Public Virtual Methods *


	#endregion


	#region Public Methods *





	#endregion


	#region Event Handlers *




	#endregion


	#region Internal Methods *


	#endregion

	#endregion

	#region Public Value

	#endregion

	#region Private Methods *


	#endregion


	#region Properties *


	#endregion


}
