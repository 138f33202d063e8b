/*
 * Game-over dialog that offers continuing for gold, restarting, returning to the title, or a
 * reward video that adds the run's gold once more. SetGoldText stores that gold and wires the
 * doubling popup. Restart and MoveTitle credit the stored gold to Static.s_goldCount and save it,
 * while the gold continue does not. Example: with 100 gold, taking the reward adds 100, and then
 * leaving adds another 100, for 200 in total.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ContinueUI : DialogUI
{
	public Text m_textLevel;
	public Text m_textGold;
	public Text m_textDoubleGold;
	public Text m_textMessage;
	public Text m_textContinueGold;
	public string m_stringLevel;
	public string m_stringGold;
	public string m_stringMessage;
	public GameObject m_buttonHome;
	public GameObject m_buttonAds;
	public GameObject m_buttonContinue;
	public GameObject m_buttonDouble;
	public GameObject m_imageLoading;
	public Transform m_ranksParent;
	public RankList m_myRank;
	public GameObject m_doubleAction;
	public GameObject m_popDouble;

	public GameObject[] m_descFailed;

	private int m_originDescIndex;
	private int m_goldCount;

    public void SetGoldText(int gold)
    {
		m_goldCount = gold;

		if (m_textGold)
			m_textGold.text = string.Format(m_stringGold, gold);

		if (gold > 0)
		{
			if (m_buttonDouble)
				m_buttonDouble.SetActive(true);
		}
		else
		{
			if (m_buttonDouble)
				m_buttonDouble.SetActive(false);
		}

		// N0 formatting gives group separators and no decimals, so 1500 shows as 1,500 and its
		// double as 3,000 under an English culture.
		m_popDouble.GetComponent<PopDouble>().m_textOriginGold.text = m_goldCount.ToString("N0");
		m_popDouble.GetComponent<PopDouble>().m_textDoubleGold.text = (m_goldCount + m_goldCount).ToString("N0");

		// Clearing listeners first keeps repeated calls from stacking reward requests on one tap.
		m_popDouble.GetComponent<PopDouble>().m_btnAds.onClick.RemoveAllListeners();
		m_popDouble.GetComponent<PopDouble>().m_btnAds.onClick.AddListener(() =>
		{
			GetDoubleCoin(m_buttonDouble.gameObject);
		});
    }

    public void SetLevelText(int level)
    {
        if (m_textLevel)
            m_textLevel.text = string.Format(m_stringLevel, level);
    }

	public void SetBestText(int level)
	{
	}

	public void SetMessageText(int level)
	{
		if (m_textMessage)
			m_textMessage.text = string.Format(m_stringMessage, level);
	}

	public void SetContinueGoldText(int gold)
	{
		if (m_textContinueGold)
			m_textContinueGold.text = gold.ToString("N0");
	}

	/// <summary>
	/// Hides every failure description, then shows the one at index. An index at or past the array
	/// length leaves all of them hidden.
	/// </summary>
	public void SetDesc(int index)
	{
		m_originDescIndex = index;

		for (int i = 0; i < m_descFailed.Length; i++)
			m_descFailed[i].SetActive(false);
		
		if (m_descFailed.Length > index)
			m_descFailed[index].SetActive(true);
	}

	public void SetVisibleButtonAds(bool isVisible)
	{
		if (m_buttonAds)
			m_buttonAds.SetActive(isVisible);
	}

	public void SetVisibleButtonContinue(bool isVisible)
	{
		if (m_buttonContinue)
			m_buttonContinue.SetActive(isVisible);
	}

	public override void Show()
	{
		base.Show();
	}

	public override void Hide()
	{
		base.Hide();
	}

	/// <summary>
	/// Ad counting works as on the clear screen; only StageManager must exist here.
	/// </summary>
	public void Restart()
	{
		if (!Static.s_isNoAds)
		{
			Static.s_playCount++;
			if (Static.s_playCount % 5 == 0)
			{
                InterstitialExitAds.Instance.Show();
			}
		}

        if (StageManager.Instance != null)
        {
            StageManager.Instance.m_isPause = true;

            Hide();

            // Leaving the continue screen ends the run: its payout is credited.
            Static.s_goldCount += m_goldCount;
            Static.SaveUserData();
            StageManager.Instance.Restart();
        }
	}

	public void MoveTitle()
	{
		if (!Static.s_isNoAds)
		{
            InterstitialExitAds.Instance.Show();
		}

        // Without StageManager, nothing is hidden or credited.
        if (StageManager.Instance != null)
        {
            StageManager.Instance.m_isPause = true;

            Hide();

            Static.s_goldCount += m_goldCount;
            Static.SaveUserData();
            StageManager.Instance.GoToMain(() =>
			{
                if (GameManager.Instance != null)
                    GameManager.Instance.MoveTitle();
			});
        }
	}

	/// <summary>
	/// The dialog hides only when GoldForContinue returns true; otherwise it stays open with the
	/// stage paused.
	/// </summary>
	public void OnUseGoldForContinue()
	{
        if (StageManager.Instance != null)
        {
            StageManager.Instance.m_isPause = true;

            if (StageManager.Instance.GoldForContinue())
                Hide();
        }
	}

	public void OnShare(Camera camera)
	{
		DGSingleton<DGNative>.Instance.ShareImageNative(Define._shareText, DGSingleton<DGNative>.Instance.Capture(camera, Screen.currentResolution.width, Screen.currentResolution.height));
	}

	/// <summary>
	/// Same reward flow as the clear screen. The bonus adds m_goldCount without changing it, so a
	/// later Restart or MoveTitle credits it again.
	/// </summary>
	public void GetDoubleCoin(GameObject sender)
	{
        StageManager.Instance.m_isPause = true;
		DGSingleton<AdMobScript>.Instance.ShowRewardVideo(() =>
		{
			if (StageManager.Instance != null && StageManager.Instance.ui.goldText != null)
			{
				DGSingleton<DGAnimation>.Instance.AnimateNumberUGUI(StageManager.Instance.ui.goldText, Static.s_goldCount, Static.s_goldCount + m_goldCount, 1.0f, "N0");
				StageManager.Instance.ui.goldText.transform.DOPunchScale(new Vector3(0.15f, 0.15f, 0.15f), 0.3f, 10);
			}

			if (m_textDoubleGold)
				m_textDoubleGold.text = (m_goldCount+m_goldCount).ToString("N0");

			if (m_doubleAction)
				m_doubleAction.SetActive(true);

			Static.s_goldCount += m_goldCount;
			Static.SaveUserData();
			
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
            if (StageManager.Instance != null)
    			StageManager.Instance.ui.ademptyPop.SetActive(true);
		});
	}
}
