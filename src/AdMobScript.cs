using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Rewarded video ads. Each request loads a new video and shows it as soon as it is loaded; the
/// reward callback runs only after the video reports the reward, and the other callback runs when
/// no video could be loaded.
/// </summary>
public class AdMobScript : DGSingleton<AdMobScript>
{
	public string m_rewardAdUnitId = "AD_UNIT_ID_REWARDED_PLACEHOLDER";

	private RewardedAd m_rewardedAd;
	private Action m_onRewarded;
	private Action m_onNoAd;
	private bool m_isRewarded;

	public void ShowRewardVideo(Action onRewarded, Action onNoAd)
	{
		m_onRewarded = onRewarded;
		m_onNoAd = onNoAd;
		m_isRewarded = false;

		m_rewardedAd = new RewardedAd(m_rewardAdUnitId);
		m_rewardedAd.OnAdLoaded += HandleAdLoaded;
		m_rewardedAd.OnAdFailedToLoad += HandleAdFailedToLoad;
		m_rewardedAd.OnUserEarnedReward += HandleUserEarnedReward;
		m_rewardedAd.OnAdClosed += HandleAdClosed;
		m_rewardedAd.LoadAd(new AdRequest());
	}

	private void HandleAdLoaded(object sender, EventArgs args)
	{
		if (sender != m_rewardedAd)
			return;
		// A full-screen ad sends the app to the background; the resume that follows must not
		// show an interstitial on top (InitAds).
		Static.s_isShownAds = true;
		m_rewardedAd.Show();
	}

	private void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		if (sender != m_rewardedAd)
			return;
		Debug.Log("Rewarded video failed to load: " + args.Message);
		Action onNoAd = m_onNoAd;
		Clear();
		onNoAd();
	}

	private void HandleUserEarnedReward(object sender, EventArgs args)
	{
		if (sender == m_rewardedAd)
			m_isRewarded = true;
	}

	/// <summary>
	/// The reward is handed over once the video is closed, so the game resumes before it changes.
	/// </summary>
	private void HandleAdClosed(object sender, EventArgs args)
	{
		if (sender != m_rewardedAd)
			return;
		Action onRewarded = m_isRewarded ? m_onRewarded : null;
		Clear();
		if (onRewarded != null)
			onRewarded();
	}

	private void Clear()
	{
		m_rewardedAd = null;
		m_onRewarded = null;
		m_onNoAd = null;
		m_isRewarded = false;
	}
}
