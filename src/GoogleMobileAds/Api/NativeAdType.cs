/*
 * Native ad kinds; CustomTemplate is the only value and is 0.
 */
namespace GoogleMobileAds.Api
{
	public enum NativeAdType {
		CustomTemplate
	}
}
