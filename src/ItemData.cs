using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The picture, level label and enchant button of one character item in the scrolls. An item
/// not owned (level 0) shows no level and its Toggle is disabled, so it can only be previewed.
/// </summary>
public class ItemData : MonoBehaviour
{
    public Image m_imageItem;
    public Text m_textLevel;
    public Button m_btnEnchant;

    public void SetLevel(int level)
    {
        GetComponent<Toggle>().enabled = level > 0;
        m_textLevel.gameObject.SetActive(level > 0);
        m_textLevel.text = string.Format(level == 10 ? "+{0}(MAX)" : "+{0}", level);
    }
}
