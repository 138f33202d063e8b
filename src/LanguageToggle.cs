using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// A language flag of the settings popup: switching its Toggle on makes its language current and
/// saves it. The listener is added in Awake so it runs before PopSetting's, which reads the new
/// language's texts.
/// </summary>
public class LanguageToggle : MonoBehaviour
{
    public string m_language;
    public int m_languageIndex;

    void Awake()
    {
        GetComponent<Toggle>().onValueChanged.AddListener(OnChangeLanguage);
    }

    void OnChangeLanguage(bool isOn)
    {
        if (!isOn)
        {
            return;
        }

        LocalizationManager.CurrentLanguage = m_language;
        Static.s_language = m_language;
        Static.s_languageIndex = m_languageIndex;
        Static.ChangeCulture();
        Static.SaveUserData();
    }
}
