/*
 * Runs a popup that offers gold for watching a rewarded ad. OK shows the ad with two callbacks.
 * The first adds m_rewardCount to the saved gold, hides the popup and shows the coin popup, then
 * uses a timed sequence to update the UI. The second hides the gold box and shows the empty-ad
 * popup. Cancel hides the popup and the gold box.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PopAdQuestion : MonoBehaviour
{
    public int          m_rewardCount;

    public void OnClickOk()
    {
        DGSingleton<AdMobScript>.Instance.ShowRewardVideo(() =>
        {
            if(TitleUI.Instance && TitleUI.Instance.m_popupAdCoin)
            {
                TitleUI.Instance.m_popupAdCoin.SetActive(true);
            }
            Static.s_goldCount += m_rewardCount;
            // Saved right after adding, before the delayed UI steps run.
            Static.SaveUserData();

            
            this.transform.GetChild(0).gameObject.SetActive(false);

            // The gold text updates 0.9s after the reward, and the coin popup closes 0.4s later,
            // about 1.3s in all.
            Sequence anim = DOTween.Sequence();
            anim.AppendInterval(0.9f);
            anim.AppendCallback(() =>
            {
                if(TitleUI.Instance){
                    TitleUI.Instance.SetGoldText();
                }
                if(Driller.Instance)
                {
                    Driller.Instance.OnSetVisible(false);
                }
            });

            anim.AppendInterval(0.4f);
            anim.AppendCallback(() =>
            {
                if(TitleUI.Instance && TitleUI.Instance.m_popupAdCoin)
                {
                    TitleUI.Instance.m_popupAdCoin.SetActive(false);
                }
            });
        },
        () =>
        {
            if(Driller.Instance)
            {
                Driller.Instance.OnSetVisibleGoldBox(false);
            }

            if(TitleUI.Instance && TitleUI.Instance.m_popupAdEmpty)
            {
                TitleUI.Instance.m_popupAdEmpty.SetActive(true);
            }
        });
    }

    public void OnClickCancel()
    {
        this.transform.GetChild(0).gameObject.SetActive(false);
        Driller.Instance.OnSetVisibleGoldBox(false);
    }
}
