/*
 * Base for popups. Create instantiates a prefab under a parent, resets its scale and local
 * position, optionally makes it cover the parent, and returns its component of type T. Close hides
 * and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DGPopup : MonoBehaviour
{
	#region Public Value

	#endregion

	#region Private Value

	#endregion

	#region Instance Methods *

	#region Public Virtual Methods *

	public virtual void Start()
	{
	}



	#endregion

	#region Public Methods *

    public static T Create<T>(GameObject original, Transform parent, bool envelopeParent) where T : Object
    {
        var tmpObj = Instantiate(original);
        var returnValue = tmpObj.GetComponent<T>();
        // SetParent keeps the world position and scale by default, so both are reset in local
        // space afterwards.
        tmpObj.transform.SetParent(parent);
        tmpObj.transform.localScale = Vector3.one;
        tmpObj.transform.localPosition = Vector3.zero;

        if (envelopeParent)
        {
            tmpObj.AddComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.EnvelopeParent;
        }
        return returnValue;
    }

	public static void ClosePopupSafety(DGPopup popup)
	{
		// A null or already closed popup is skipped.
		if (popup != null && popup.gameObject.activeSelf)
		{
			popup.Close();
		}
	}

	public virtual void Close()
	{
		// Destroy only takes effect at the end of the frame, so deactivating first hides the popup
		// at once and makes ClosePopupSafety skip it.
		gameObject.SetActive(false);
		Destroy(gameObject);
	}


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
