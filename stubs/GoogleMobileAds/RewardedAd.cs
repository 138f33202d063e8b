// Stand-in for Google Mobile Ads' rewarded video: loads at once and, when shown, plays to its end at once and grants the reward; a test sets NoFill to make every load report no ad.
using System;

namespace GoogleMobileAds.Api
{
	public class RewardedAd
	{
		/// <summary>Test switch: while true, every load fails with "No fill".</summary>
		public static bool NoFill;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnUserEarnedReward;
		public event EventHandler<EventArgs> OnAdClosed;

		private readonly string m_adUnitId;
		private bool m_isLoaded;

		public RewardedAd(string adUnitId)
		{
			m_adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			if (NoFill || string.IsNullOrEmpty(m_adUnitId))
			{
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
				return;
			}
			m_isLoaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public void Show()
		{
			if (!m_isLoaded)
				return;
			// A rewarded ad is shown once.
			m_isLoaded = false;
			OnUserEarnedReward?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
