/*
 * Yes/no popup for a cloud save or load. On Start it reads the mode that the parent's
 * PopAutoLoader was given, shows the matching localized prompt and font, and wires Yes to that
 * loader's save or load callback before hiding the parent. No and Close only hide the parent.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class PopCloudAsk : MonoBehaviour
{
	public Text m_textDesc;

	public Button m_btnYes;
	public Button m_btnNo;

	public Button m_btnClose;

	/// <summary>
	/// Hides the parent, the object that holds the PopAutoLoader, rather than this one.
	/// </summary>
	public void OnClosePop()
	{
		transform.parent.gameObject.SetActive (false);
	}

	// Use this for initialization
	public void Start () 
	{
		// Listeners are added in Start, which runs for each opening (the loader makes the content
		// anew), after the type is set.
		if (transform.parent.GetComponent<PopAutoLoader>().m_type == CloudType.Save) {
			m_textDesc.text = LocalizationManager.GetTermTranslation ("golf_078");
			m_textDesc.font = LocalizationManager.FindAsset (LocalizationManager.GetTermTranslation ("FONT")) as Font;
			// The callback is fetched from the loader at click time, so the delegate assigned just
			// before opening is the one that runs.
			m_btnYes.onClick.AddListener (delegate {
				transform.parent.GetComponent<PopAutoLoader>().m_save();
				transform.parent.gameObject.SetActive (false);
			});
		}
		else {
			m_textDesc.text = LocalizationManager.GetTermTranslation ("golf_079");
			m_textDesc.font = LocalizationManager.FindAsset (LocalizationManager.GetTermTranslation ("FONT")) as Font;
			m_btnYes.onClick.AddListener (delegate {
				transform.parent.GetComponent<PopAutoLoader>().m_load ();
				transform.parent.gameObject.SetActive (false);
			});
		}
		m_btnNo.onClick.AddListener (delegate {
			OnClosePop ();	
		});
		m_btnClose.onClick.AddListener (delegate {
			OnClosePop ();	
		});
	}
}
