/*
 * Shop popup that offers rewarded ads for gold or for a full set of lives. On enable it hides the
 * lives button once lives are at 20 or more. The ad callbacks grant the reward, save, and refresh
 * whichever gold displays exist. A failed lives ad restores the empty-ball popup that was hidden
 * before the ad.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopMainShop : MonoBehaviour
{
	public Button m_btnAdsForLife;
	public Button m_btnAdsForGold;
	public Button m_btnClose;

	public GameObject[] m_adsImages;

	// Use this for initialization
	public void OnEnable () 
	{
        if (Static.s_lifeCount >= 20) {
            m_btnAdsForLife.enabled = false;
            m_btnAdsForLife.gameObject.SetActive(false);
        }
        else {
            m_btnAdsForLife.gameObject.SetActive(true);
            m_btnAdsForLife.enabled = true;
        }
	}
	
	/// <summary>
	/// Hides every ad marker image; the no-ads purchase in the shop items calls this.
	/// </summary>
	public void DisableAdsImage () 
	{
		for (int i = 0; i < m_adsImages.Length; i++) {
			m_adsImages [i].SetActive (false);
		}
	}

	public void OnShowAdsForCoins() {
		if (TitleUI.Instance && TitleUI.Instance.m_popupEmptyBall) {
			TitleUI.Instance.m_popupEmptyBall.SetActive (false);
		}
		DGSingleton<AdMobScript>.Instance.ShowRewardVideo (delegate {
			if(LifeTimer.Instance) {
				LifeTimer.Instance.LogAnalyticsForButton("Get Coin 100");
			}
			// A flat 100 gold per ad, saved right away, before the displays are refreshed.
			Static.s_goldCount += 100;
			Static.SaveUserData();
			if(TitleUI.Instance) {
				TitleUI.Instance.SetGoldText();
			}
			if(PopCharacter.Instance != null) {
				PopCharacter.Instance.SetGoldText();
			}
		}, delegate {
		});
	}

	public void OnShowAdsForFullLives() {
        if (Static.s_lifeCount >= 20) {
            return;
        }
		// Set before the ad starts; in this file it is cleared only by the failure callback.
		LifeTimer.Instance.m_isWatchingAds = true;
        if (TitleUI.Instance && TitleUI.Instance.m_popupEmptyBall) {
            TitleUI.Instance.m_popupEmptyBall.SetActive (false);
        }
		DGSingleton<AdMobScript>.Instance.ShowRewardVideo (delegate {
			if(m_btnAdsForLife) {
				m_btnAdsForLife.enabled = false;
			}
			if(m_btnClose) {
				// Closing goes through the close button's own onClick, so every listener on that
				// button also runs.
				m_btnClose.onClick.Invoke();
			}
			if(LifeTimer.Instance) {
				LifeTimer.Instance.LogAnalyticsForButton("Full Lives");
				LifeTimer.Instance.OnFullLives(delegate {
				});
			}
		}, delegate {
			if(LifeTimer.Instance) {
				LifeTimer.Instance.m_isWatchingAds = false;
			}
			if (TitleUI.Instance && TitleUI.Instance.m_popupEmptyBall) {
				TitleUI.Instance.m_popupEmptyBall.SetActive (true);
			}
		});
	}
}
