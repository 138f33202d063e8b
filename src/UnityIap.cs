using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases of the shop's gold and cube packs. A paid purchase hands its Google Play
/// receipt to the caller as {"productId", "json": {"orderId", "productId"}}; anything else calls
/// the failure callback.
/// </summary>
public class UnityIap : DGSingleton<UnityIap>
{
	private StoreController m_store = new StoreController();

	/// <summary>The store's localized price text, or empty when the store does not know it.</summary>
	public string GetProductPrice(string id)
	{
		Product product = GetProduct(id);
		if (product == null)
			return string.Empty;
		return product.metadata.localizedPriceString;
	}

	public Product GetProduct(string id)
	{
		return m_store.WithID(id);
	}

	public void BuyProductID(string id, Action<JSONObject> onSuccess, Action onFail)
	{
		Product product = GetProduct(id);
		m_store.InitiatePurchase(product, delegate(Product purchased) {
			onSuccess(ReadReceipt(purchased));
		}, delegate(Product failed, PurchaseFailureReason reason) {
			Debug.Log(string.Format("Purchase of {0} failed: {1}", id, reason));
			onFail();
		});
	}

	/// <summary>
	/// Unwraps the unified receipt: its Payload holds the purchase data as a JSON string in
	/// "json", which is parsed into an object here.
	/// </summary>
	private static JSONObject ReadReceipt(Product product)
	{
		JSONObject receipt = new JSONObject(product.receipt);
		JSONObject payload = new JSONObject(receipt["Payload"].str);
		JSONObject result = new JSONObject(JSONObject.Type.OBJECT);
		result.AddField("productId", product.id);
		result.AddField("json", new JSONObject(payload["json"].str));
		return result;
	}
}
