/*
 * Drives the failed-stage dialog: it fills in the level text and a random cheer message, shows one
 * failure description at a time, and toggles the replay, ads and cost buttons. Restart and
 * MoveTitle pause the stage, hide the dialog and hand off to StageManager, with interstitials
 * shown unless Static.s_isNoAds is set. The ad and coin refill paths both clear the description
 * last passed to SetDesc and ask LifeTimer to refill lives. They then hide the ads and cost
 * buttons and show replay.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;

public class FailedUI : DialogUI
{
    public Text m_textLevel;
    public Text m_normalDescript;
    public string m_stringLevel;
    public GameObject m_buttonHome;
    public GameObject m_buttonReplay;
    public GameObject m_buttonAds;
    public GameObject m_buttonCost;
    public GameObject[] m_descFailed;
    /// <summary>
    /// Index last passed to SetDesc, kept so the refill paths can hide that same description later.
    /// </summary>
    int m_originDescIndex;
    int m_goldCount;

    #region UNITY_FUNCTION
    //----------------------------------------------------
    public void SetLevelText(int level)
    {
        if (m_textLevel)
        {
            // m_stringLevel is a composite format string whose {0} placeholder receives the level;
            // the float overload below uses default float formatting.
            m_textLevel.text = string.Format(m_stringLevel, level);
        }
    }

    //--------------------------------------------------
    public void SetLevelText(float level)
    {
        if (m_textLevel)
        {
            m_textLevel.text = string.Format(m_stringLevel, level);
        }
    }

    //--------------------------------------------------
    public void SetDesc(int index)
    {
        // The index is stored before the range check, so an out-of-range index still becomes the
        // one the refill paths test against.
        m_originDescIndex = index;
        // Every entry is switched off first, so at most one description is visible.
        for (int i = 0; i < m_descFailed.Length; i++)
        {
            m_descFailed[i].SetActive(false);
        }

        if (m_descFailed.Length > index)
        {
            m_descFailed[index].SetActive(true);
        }
    }

    //--------------------------------------------------
    public void SetVisibleButtonReplay(bool isVisible)
    {
        if (m_buttonReplay)
        {
            m_buttonReplay.SetActive(isVisible);
        }
    }

    //--------------------------------------------------
    public void SetVisibleButtonAds(bool isVisible)
    {
        if (m_buttonAds)
        {
            m_buttonAds.SetActive(isVisible);
        }
    }

    //--------------------------------------------------
    public void SetVisibleButtonCost(bool isVisible)
    {
        if (m_buttonCost)
        {
            m_buttonCost.SetActive(isVisible);
        }
    }

    //--------------------------------------------------
    public void OnEnable()
    {
        if (m_normalDescript)
        {
            // Integer Random.Range excludes its upper bound, so rnd is 1 to 4 and the key runs
            // from G_Cheers_002 to G_Cheers_005, zero-padded by the 000 format.
            int rnd = UnityEngine.Random.Range(1, 5);
            m_normalDescript.text = LocalizationManager.GetTermTranslation(string.Format("G_Cheers_{0:000}", rnd + 1));
            // The font is the asset named by the FONT term's translation, so text and font both
            // follow the current language.
            m_normalDescript.font = LocalizationManager.FindAsset(LocalizationManager.GetTermTranslation("FONT")) as Font;
        }
    }

    //--------------------------------------------------
    public override void Show()
    {
        base.Show();
    }

    //--------------------------------------------------
    public override void Hide()
    {
        base.Hide();
    }

    //--------------------------------------------------
    public void Restart()
    {
        if (!Static.s_isNoAds)
        {
            // The counter only advances when ads are enabled; an interstitial shows when it
            // reaches a multiple of five, for example on the 5th and 10th restart.
            Static.s_playCount++;
            if (Static.s_playCount % 5 == 0)
            {
                InterstitialExitAds.Instance.Show();
            }
        }

        if (StageManager.Instance != null)
        {
            // Pause is set and the dialog hidden before StageManager.Restart runs.
            StageManager.Instance.m_isPause = true;
            Hide();
            StageManager.Instance.Restart();
        }
    }

    //--------------------------------------------------
    public void MoveTitle()
    {
        if (!Static.s_isNoAds)
        {
            // Unlike Restart, leaving for the title shows an interstitial every time ads are
            // enabled.
            InterstitialExitAds.Instance.Show();
        }

        if (StageManager.Instance != null)
        {
            StageManager.Instance.m_isPause = true;
            Hide();
            // GameManager.MoveTitle is deferred to the callback handed to GoToMain.
            StageManager.Instance.GoToMain(delegate
            {
                if (GameManager.Instance != null)
                {
                    GameManager.Instance.MoveTitle();
                }
            });
        }
    }

    //--------------------------------------------------
    public void OnUseGoldForContinue()
    {
        if (StageManager.Instance != null)
        {
            // The stage is paused whether or not the purchase succeeds; the dialog stays open when
            // GoldForContinue returns false.
            StageManager.Instance.m_isPause = true;
            if (StageManager.Instance.GoldForContinue())
            {
                Hide();
            }
        }
    }

    //--------------------------------------------------
    public void OnShowAdsForFullLives()
    {
        StageManager.Instance.m_isPause = true;
        
        // The first callback performs the refill; the second, passed after it, turns on
        // StageManager's ademptyPop instead.
        DGSingleton<AdMobScript>.Instance.ShowRewardVideo(delegate
        {
            // Hides the remembered message; an index past the array indexes nothing.
            if (m_descFailed.Length > m_originDescIndex)
            {
                m_descFailed[m_originDescIndex].SetActive(false);
            }

            if (LifeTimer.Instance)
            {
                LifeTimer.Instance.OnFullLives(delegate
                {
                    // Once LifeTimer reports full lives, description 0 is shown, which also resets
                    // m_originDescIndex to 0.
                    SetDesc(0);
                });
            }

            SetVisibleButtonAds(false);
            SetVisibleButtonCost(false);
            SetVisibleButtonReplay(true);
        }, delegate {
            if (StageManager.Instance != null)
            {
                StageManager.Instance.ui.ademptyPop.SetActive(true);
            }
        });
        
    }

	//--------------------------------------------------
	public void OnUseCoinForFullLives(int needCoin)
	{
        if (Static.s_goldCount >= needCoin)
        {
            if (StageManager.Instance != null)
            {
                // The animation reads the balance before deduction, so it must run before
                // s_goldCount is reduced; with 100 gold and needCoin 30 it counts from 100 to 70.
                DGSingleton<DGAnimation>.Instance.AnimateNumberUGUI(StageManager.Instance.ui.goldText, Static.s_goldCount, Static.s_goldCount - needCoin, 1.0f, "N0");
                StageManager.Instance.ui.goldText.transform.DOPunchScale(new Vector3(0.15f, 0.15f, 0.15f), 0.3f, 10, 1f);
            }

            Static.s_goldCount -= needCoin;
            if (Static.s_goldCount < 0)
            {
                Static.s_goldCount = 0;
            }

            // The new balance is saved right after deduction, before lives are refilled.
            Static.SaveUserData();

            if (m_descFailed.Length > m_originDescIndex)
            {
                m_descFailed[m_originDescIndex].SetActive(false);
            }

            if (LifeTimer.Instance)
            {
                LifeTimer.Instance.OnFullLives(delegate
                {
                    SetDesc(0);
                });
            }

            SetVisibleButtonAds(false);
            SetVisibleButtonCost(false);
            SetVisibleButtonReplay(true);
        }
        else
        {
            if (StageManager.Instance != null)
            {
                // Too little gold opens the shop and leaves lives, buttons and description
                // unchanged.
                StageManager.Instance.ShowShop();
            }
        }
	}
    #endregion
}
