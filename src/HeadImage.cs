using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The title's picture of the equipped head.
/// </summary>
public class HeadImage : MonoBehaviour
{
    public static HeadImage Instance;

    void Awake()
    {
        Instance = this;
    }

    public void SetImage(int index)
    {
        if (CharacterManager.Instance != null)
        {
            GetComponent<Image>().sprite = CharacterManager.Instance.m_headImages[index];
        }
    }
}
