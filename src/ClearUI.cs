/*
 * Stage-clear dialog that shows the level and earned gold and offers a reward video that adds that
 * gold to the saved total once more. Its Restart, NextStage and MoveTitle actions may show an
 * interstitial ad, then hide the dialog and either act at once or show one promotional popup whose
 * buttons perform the action. SetGoldText stores the amount that GetDoubleCoin later credits, and
 * it wires the doubling popup's button to GetDoubleCoin, so it must run before that button is
 * used.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ClearUI : DialogUI
{
	public Text m_textLevel;
	public Text m_textGold;
	public Text m_textDoubleGold;
	public string m_stringLevel;
	public string m_stringGold;

	public GameObject[] m_medals;
	public GameObject m_buttonDouble;
	public GameObject m_popDouble;
	public GameObject m_doubleAction;

	/// <summary>
	/// Amount from SetGoldText; the popup shows it and its double, e.g. 120 and 240, and
	/// GetDoubleCoin adds it to the total once more.
	/// </summary>
	private int m_goldCount;
	
	public void SetLevelText(int level)
	{
		if (m_textLevel)
			m_textLevel.text = string.Format(m_stringLevel, level);
	}

	/// <summary>
	/// Float overload formats the same m_stringLevel with a non-integer value.
	/// </summary>
	public void SetLevelText(float level)
	{
		if (m_textLevel)
			m_textLevel.text = string.Format(m_stringLevel, level);
	}

    public void SetGoldText(int goldCount)
    {
		m_goldCount = goldCount;
		
		if (m_textGold)
			m_textGold.text = string.Format(m_stringGold, goldCount);

		// The doubling button is offered only for a positive amount; zero or less hides it.
		if (goldCount > 0)
		{
			if (m_buttonDouble)
				m_buttonDouble.SetActive(true);
		}
		else
		{
			if (m_buttonDouble)
				m_buttonDouble.SetActive(false);
		}

		if (m_popDouble)
		{
			m_popDouble.GetComponent<PopDouble>().m_textOriginGold.text = m_goldCount.ToString("N0");
			m_popDouble.GetComponent<PopDouble>().m_textDoubleGold.text = (m_goldCount + m_goldCount).ToString("N0");

			// Clearing listeners first keeps repeated SetGoldText calls from stacking handlers, so
			// one tap starts one reward video.
			m_popDouble.GetComponent<PopDouble>().m_btnAds.onClick.RemoveAllListeners();
			m_popDouble.GetComponent<PopDouble>().m_btnAds.onClick.AddListener(() =>
			{
				// The doubling button is passed as sender so the reward callback can hide it.
				GetDoubleCoin(m_buttonDouble.gameObject);
			});
		}
    }

	public override void Show()
	{
		base.Show();
	}

	public override void Hide()
	{
		base.Hide();
	}

	public void Restart()
	{
		if (!Static.s_isNoAds)
		{
			// Shared counter where every fifth counted action shows an interstitial: going from 4
			// to 5 shows one, and going from 5 to 6 does not. With the no-ads flag set, the
			// counter does not advance.
			Static.s_playCount++;
			if (Static.s_playCount % 5 == 0)
			{
                InterstitialExitAds.Instance.Show();
			}
		}

        // If either singleton is missing, nothing further happens, not even Hide, although the ad
        // counter has already advanced.
        if (StageManager.Instance != null && GameManager.Instance != null)
        {
            StageManager.Instance.m_isPause = true;

            Hide();

			// Popups are checked for the next stage number in fixed order: rate, infinite mode,
			// then PvP. At most one is shown, and its decline button still performs the requested
			// action.
			if (Static.IsShowReviewPop1(GameManager.Instance.selectedStage+1) || Static.IsShowReviewPop2(GameManager.Instance.selectedStage+1))
			{
				StageManager.Instance.ui.ratePop.SetButtonEvent(()=>
				{
					StageManager.Instance.Restart();
					// The rated flag is set only on the accept button; declining just restarts.
					Static.SetIsRatedPop();
				}, ()=>
				{
					StageManager.Instance.Restart();
				});
				StageManager.Instance.ui.ratePop.gameObject.SetActive(true);
			}
			else if (Static.IsShowInfinitePop(GameManager.Instance.selectedStage+1))
			{
				StageManager.Instance.ui.infinitePop.SetButtonEvent(()=>
				{
					// Accepting the infinite-mode promotion drops the restart, sets the finger
					// flag and goes through the main screen to the title.
					Static.s_isShowInfFinger = true;
					StageManager.Instance.GoToMain(()=>
					{
						GameManager.Instance.MoveTitle();
					});
				}, ()=>
				{
					StageManager.Instance.Restart();
				});
				StageManager.Instance.ui.infinitePop.gameObject.SetActive(true);
			}
			else if (Static.IsShowPvpPop(GameManager.Instance.selectedStage+1))
			{
				StageManager.Instance.ui.pvpPop.SetButtonEvent(()=>
				{
					Static.s_isShowPvpFinger = true;
					StageManager.Instance.GoToMain(()=>
					{
						GameManager.Instance.MoveTitle();
					});
				}, ()=>
				{
					StageManager.Instance.Restart();
				});
				StageManager.Instance.ui.pvpPop.gameObject.SetActive(true);
			}
			else
			{
				StageManager.Instance.Restart();
			}
        }
	}

	/// <summary>
	/// Same sequence as Restart, including ad counting and popup choice, but each non-promotion
	/// path ends in StageManager.NextStage.
	/// </summary>
	public void NextStage()
	{
		if (!Static.s_isNoAds)
		{
			Static.s_playCount++;
			if (Static.s_playCount % 5 == 0)
			{
                InterstitialExitAds.Instance.Show();
			}
		}

        if (StageManager.Instance != null && GameManager.Instance != null)
        {
            StageManager.Instance.m_isPause = true;

            Hide();

			if (Static.IsShowReviewPop1(GameManager.Instance.selectedStage+1) || Static.IsShowReviewPop2(GameManager.Instance.selectedStage+1))
			{
				StageManager.Instance.ui.ratePop.SetButtonEvent(()=>
				{
					StageManager.Instance.NextStage();
					Static.SetIsRatedPop();
				}, ()=>
				{
					StageManager.Instance.NextStage();
				});
				StageManager.Instance.ui.ratePop.gameObject.SetActive(true);
			}
			else if (Static.IsShowInfinitePop(GameManager.Instance.selectedStage+1))
			{
				StageManager.Instance.ui.infinitePop.SetButtonEvent(()=>
				{
					Static.s_isShowInfFinger = true;
					StageManager.Instance.GoToMain(()=>
					{
						GameManager.Instance.MoveTitle();
					});
				}, ()=>
				{
					StageManager.Instance.NextStage();
				});
				StageManager.Instance.ui.infinitePop.gameObject.SetActive(true);
			}
			else if (Static.IsShowPvpPop(GameManager.Instance.selectedStage+1))
			{
				StageManager.Instance.ui.pvpPop.SetButtonEvent(()=>
				{
					Static.s_isShowPvpFinger = true;
					StageManager.Instance.GoToMain(()=>
					{
						GameManager.Instance.MoveTitle();
					});
				}, ()=>
				{
					StageManager.Instance.NextStage();
				});
				StageManager.Instance.ui.pvpPop.gameObject.SetActive(true);
			}
			else
			{
				StageManager.Instance.NextStage();
			}
        }
	}

	/// <summary>
	/// Unlike Restart and NextStage, the interstitial shows on every call when ads are on, and
	/// s_playCount does not advance. Every popup branch ends at the title.
	/// </summary>
	public void MoveTitle()
	{
		if (!Static.s_isNoAds)
		{
            InterstitialExitAds.Instance.Show();
		}

        if (StageManager.Instance != null && GameManager.Instance != null)
        {
            StageManager.Instance.m_isPause = true;

            Hide();

			if (Static.IsShowReviewPop1(GameManager.Instance.selectedStage+1) || Static.IsShowReviewPop2(GameManager.Instance.selectedStage+1))
			{
				StageManager.Instance.ui.ratePop.SetButtonEvent(()=>
				{
					Static.SetIsRatedPop();
					StageManager.Instance.GoToMain(()=>
					{
						GameManager.Instance.MoveTitle();
					});
				}, ()=>
				{
					StageManager.Instance.GoToMain(()=>
					{
						GameManager.Instance.MoveTitle();
					});
				});
				StageManager.Instance.ui.ratePop.gameObject.SetActive(true);
			}
			else if (Static.IsShowInfinitePop(GameManager.Instance.selectedStage+1))
			{
				StageManager.Instance.ui.infinitePop.SetButtonEvent(()=>
				{
					Static.s_isShowInfFinger = true;
					StageManager.Instance.GoToMain(()=>
					{
						GameManager.Instance.MoveTitle();
					});
				}, ()=>
				{
					StageManager.Instance.GoToMain(()=>
					{
						GameManager.Instance.MoveTitle();
					});
				});
				StageManager.Instance.ui.infinitePop.gameObject.SetActive(true);
			}
			else if (Static.IsShowPvpPop(GameManager.Instance.selectedStage+1))
			{
				StageManager.Instance.ui.pvpPop.SetButtonEvent(()=>
				{
					Static.s_isShowPvpFinger = true;
					StageManager.Instance.GoToMain(()=>
					{
						GameManager.Instance.MoveTitle();
					});
				}, ()=>
				{
					StageManager.Instance.GoToMain(()=>
					{
						GameManager.Instance.MoveTitle();
					});
				});
				StageManager.Instance.ui.pvpPop.gameObject.SetActive(true);
			}
			else
			{
				StageManager.Instance.GoToMain(() =>
				{
					GameManager.Instance.MoveTitle();
				});
			}
        }
	}

    /// <summary>
    /// Captures the given camera at the current screen resolution and passes the image with
    /// Define._shareText to ShareImageNative.
    /// </summary>
    public void OnShare(Camera camera)
    {
        DGSingleton<DGNative>.Instance.ShareImageNative(Define._shareText, DGSingleton<DGNative>.Instance.Capture(camera, Screen.currentResolution.width, Screen.currentResolution.height));
    }

	/// <summary>
	/// Pauses the stage and plays a reward video. The first callback grants the bonus, and the
	/// second shows ademptyPop instead.
	/// </summary>
	public void GetDoubleCoin(GameObject sender)
	{
        StageManager.Instance.m_isPause = true;
		DGSingleton<AdMobScript>.Instance.ShowRewardVideo(() =>
		{
			if (StageManager.Instance != null && StageManager.Instance.ui.goldText != null)
			{
				// The HUD counter animates from the old total to the old total plus m_goldCount
				// over one second; this must start before s_goldCount is raised below.
				DGSingleton<DGAnimation>.Instance.AnimateNumberUGUI(StageManager.Instance.ui.goldText, Static.s_goldCount, Static.s_goldCount + m_goldCount, 1.0f, "N0");
				StageManager.Instance.ui.goldText.transform.DOPunchScale(new Vector3(0.15f, 0.15f, 0.15f), 0.3f, 10);
			}

			if (m_textDoubleGold)
				m_textDoubleGold.text = (m_goldCount+m_goldCount).ToString("N0");

			if (m_doubleAction)
				m_doubleAction.SetActive(true);

			// The bonus equals the earned gold once more and is saved immediately.
			Static.s_goldCount += m_goldCount;
			Static.SaveUserData();
			
			// Hides the single amount, the doubling button and the popup, so only the doubled
			// display remains.
			if (m_textGold)
				m_textGold.gameObject.SetActive(false);

            if (sender)
            {
                sender.SetActive(false);
            }

			if (m_popDouble)
				m_popDouble.SetActive(false);
		}, () =>
		{
            if (StageManager.Instance != null && StageManager.Instance.ui.ademptyPop)
                StageManager.Instance.ui.ademptyPop.SetActive(true);
		});
	}
}
