using UnityEngine;

/// <summary>
/// The popup that opens a locked theme (20 stages) by one of the routes ThemeOpenInfo records:
/// clearing the theme's hard stage, paying gold, or watching a rewarded ad.
/// </summary>
public class StagePopupUI : MonoBehaviour
{
    public int m_needGold = 1000;

    private int m_themeIndex;

    public void Show(int themeIndex, bool isShow)
    {
        m_themeIndex = themeIndex;
        gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Clearing the hard stage opens the theme (StageManager.Clear records it).
    /// </summary>
    public void OnPlayHard()
    {
        gameObject.SetActive(false);
        GameManager.Instance.selectedHellStage = m_themeIndex;
        GameManager.Instance.PlayHard();
    }

    public void OnUseCoin()
    {
        if (Static.s_goldCount < m_needGold)
        {
            TitleUI.Instance.m_btnShop.onClick.Invoke();
            return;
        }

        Static.s_goldCount -= m_needGold;
        Static.SaveUserData();
        TitleUI.Instance.SetGoldText();
        OpenTheme(true, false);
    }

    public void OnShowAds()
    {
        DGSingleton<AdMobScript>.Instance.ShowRewardVideo(() =>
        {
            OpenTheme(false, true);
        }, () =>
        {
            if (TitleUI.Instance != null && TitleUI.Instance.m_popupAdEmpty)
            {
                TitleUI.Instance.m_popupAdEmpty.SetActive(true);
            }
        });
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }

    void OpenTheme(bool isUseCoin, bool isShowAds)
    {
        ThemeOpenInfo info = Static.s_themeOpenData[m_themeIndex];
        info.SetData(true, info.GetMedalIndex(), info.GetPlayCount(), false, isUseCoin, isShowAds);
        Static.SaveThemeOpenData();
        gameObject.SetActive(false);
    }
}
