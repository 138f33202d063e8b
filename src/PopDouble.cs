/*
 * Holds references to a popup's original and doubled gold labels and its ads button.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopDouble : MonoBehaviour {
	public Text m_textOriginGold;
	public Text m_textDoubleGold;
    public Button m_btnAds;
}
