using System;
using GoogleMobileAds.Api;

/// <summary>
/// Full-screen interstitial shown when leaving a stage or the pause menu. Init loads one ahead;
/// Show shows the loaded one and loads the next once it is closed. When none is loaded, Show asks
/// for one and shows it if it arrives at once.
/// </summary>
public class InterstitialExitAds : DGSingleton<InterstitialExitAds>
{
	public string m_interstitialAdUnitId = "AD_UNIT_ID_INTERSTITIAL_PLACEHOLDER";

	private InterstitialAd m_interstitial;

	public void Init()
	{
		if (m_interstitial == null || !m_interstitial.IsLoaded())
			RequestInterstitial();
	}

	public void Show()
	{
		Init();
		if (!m_interstitial.IsLoaded())
			return;
		// The resume after a full-screen ad must not show another one (InitAds).
		Static.s_isShownAds = true;
		m_interstitial.Show();
	}

	private void RequestInterstitial()
	{
		m_interstitial = new InterstitialAd(m_interstitialAdUnitId);
		m_interstitial.OnAdClosed += HandleAdClosed;
		m_interstitial.LoadAd(new AdRequest());
	}

	private void HandleAdClosed(object sender, EventArgs args)
	{
		if (sender == m_interstitial)
			RequestInterstitial();
	}
}
