using UnityEngine;

/// <summary>
/// The title's tappable driller. After Static.s_drillerClickCount taps it shows its gold box; a
/// tap on the box opens the ad question (PopAdQuestion, whose child 0 is the panel).
/// </summary>
public class Driller : MonoBehaviour
{
    public static Driller Instance;

    public GameObject m_goldBox;
    public PopAdQuestion m_popAdQuestion;

    private int m_clickCount = 0;

    void Awake()
    {
        Instance = this;
    }

    public void OnClickDriller()
    {
        if (m_goldBox.activeSelf)
        {
            return;
        }

        ++m_clickCount;
        if (m_clickCount >= Static.s_drillerClickCount)
        {
            OnSetVisibleGoldBox(true);
        }
    }

    public void OnClickGoldBox()
    {
        m_popAdQuestion.transform.GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// Hiding the driller (after its reward is paid) hides it for the rest of this title visit.
    /// </summary>
    public void OnSetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// The box shows after enough taps; closing it starts the count again.
    /// </summary>
    public void OnSetVisibleGoldBox(bool isVisible)
    {
        m_clickCount = 0;
        m_goldBox.SetActive(isVisible);
    }
}
