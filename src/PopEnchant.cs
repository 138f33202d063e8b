/*
 * Inspector references for an enchant popup: the from and to levels, the item image, the gold
 * cost, the button and three part objects.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PopEnchant : MonoBehaviour
{
	public Image m_imageBg;
	public Text m_textLevelFrom;
	public Text m_textLevelTo;
	public Image m_imageItem;
	public Text m_textGold;

	public Button m_btnEnchant;

	public GameObject m_parHead;
	public GameObject m_parBody;
	public GameObject m_parStick;
}
