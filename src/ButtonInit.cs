/*
 * Shows progress and a one-time gold reward for one block of 20 map stages, chosen by m_index.
 * Start resets every widget, counts the stages in the block whose medal index is above 1, and
 * fills the gauge and counter from that count. A full block turns on the reward button and its
 * dot, and shows the title guide dot if the reward is unclaimed. Claiming pays gold, saves, and
 * hides the guide dot once no sibling button still shows a dot. The saved achievement state is
 * applied last and overrides the button with its cleared look.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chapter medal reward button.
/// </summary>
public class ButtonInit : MonoBehaviour {
    public GameObject m_imageCheck = null;
    public GameObject m_imageClear = null;
    public GameObject m_dot = null;
    public Image m_imageCool = null;
    public Button m_btnReward = null;
    public Text m_textMedal = null;
    public int m_index = 0;

    private void Start()
    {
        m_imageCheck.SetActive(false);
        m_imageClear.SetActive(false);
        m_dot.SetActive(false);

        m_imageCool.fillAmount = 0;
        m_btnReward.gameObject.SetActive(false);
        m_textMedal.text = "<color=#FF6363FF>0</color>/20";

        int totalMedal = 0;
        // Block m_index covers entries m_index*20 through m_index*20+19; for m_index 2 that is
        // entries 40 to 59.
        for (int i = m_index * 20; i < m_index * 20 + 20; i ++) {
            int medal = Static.s_mapData[i].GetMedalIndex();
            if (medal > 1) {
                totalMedal++;
            }
        }
        // Float division keeps the fraction: 7 counted stages give a fill of 0.35.
        m_imageCool.fillAmount = totalMedal / 20f;

        if (totalMedal > 0) {
            m_textMedal.text = string.Format("<color=#FF6363FF>{0}</color>/20", totalMedal);
        }

        if (totalMedal == 20) {
            if (!Static.s_achieveData[m_index]) {
                if (TitleUI.Instance != null) {
                    TitleUI.Instance.m_guideDot.SetActive(true);
                }
            }
            m_btnReward.gameObject.SetActive(true);
            m_dot.SetActive(true);
            m_btnReward.onClick.AddListener(() => {
                Static.s_goldCount += 1000;
                Static.SaveUserData();
                TitleUI.Instance.m_textGold.text = Static.s_goldCount.ToString("N0");
                m_btnReward.gameObject.SetActive(false);
                m_imageClear.SetActive(true);
                // The dot is hidden before the sibling scan below, so this button does not count
                // itself as still pending.
                m_dot.SetActive(false);
                Static.s_achieveData[m_index] = true;
                Static.SaveAchieveData();
                bool hasAchieve = false;
                for (int i = 0; i < transform.parent.childCount; i++) {
                    if (transform.parent.GetChild(i).GetComponent<ButtonInit>() != null) {
                        if (transform.parent.GetChild(i).GetComponent<ButtonInit>().m_dot.activeSelf) {
                            hasAchieve = true;
                            break;
                        }
                    }
                }
                if (!hasAchieve) {
                    if (TitleUI.Instance != null) {
                        TitleUI.Instance.m_guideDot.SetActive(false);
                    }
                }
            });
        }

        // This runs after the full-block branch, so an already claimed reward overrides it; the
        // listener added above stays attached to the now hidden button.
        if (Static.s_achieveData[m_index]) {
            m_dot.SetActive(false);
            m_btnReward.gameObject.SetActive(false);
            m_imageClear.SetActive(true);
        }
    }
}
