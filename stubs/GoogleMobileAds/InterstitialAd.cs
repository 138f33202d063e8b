// Stand-in for Google Mobile Ads' interstitial: loads at once and, when shown, runs to its end at once; while a test sets NoFill there is no ad (none loads, none is ready).
using System;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		/// <summary>Test switch: while true no ad loads, and one loaded before is not ready.</summary>
		public static bool NoFill;
		/// <summary>How many interstitials were shown to their end.</summary>
		public static int ShownCount;

		public event EventHandler<EventArgs> OnAdClosed;

		private readonly string m_adUnitId;
		private bool m_isLoaded;

		public InterstitialAd(string adUnitId)
		{
			m_adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			m_isLoaded = !NoFill && !string.IsNullOrEmpty(m_adUnitId);
		}

		public bool IsLoaded()
		{
			return m_isLoaded && !NoFill;
		}

		public void Show()
		{
			if (!IsLoaded())
				return;
			m_isLoaded = false;
			ShownCount++;
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
