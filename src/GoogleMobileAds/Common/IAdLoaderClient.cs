/*
 * Ad loader contract: LoadAd takes a request, and the outcome arrives through a failure event or a
 * custom-template event.
 */
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
	interface IAdLoaderClient {

		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

		void LoadAd(AdRequest request);

	}
}
