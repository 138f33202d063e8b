/*
 * Interstitial ad contract covering creation for an ad unit, loading from a request, an IsLoaded
 * check, showing and destroying. Five events report load, failure, opening, closing and leaving.
 */
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
	interface IInterstitialClient {

		event EventHandler<EventArgs> OnAdLoaded;
		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		event EventHandler<EventArgs> OnAdOpening;
		event EventHandler<EventArgs> OnAdClosed;
		event EventHandler<EventArgs> OnAdLeavingApplication;

		void CreateInterstitialAd(string adUnitId);
		void LoadAd(AdRequest request);
		bool IsLoaded();
		void ShowInterstitial();
		void DestroyInterstitial();

	}
}
