/*
 * Four purchase outcomes, Failure 0 through InvalidProduct 3; Failure is default.
 */
namespace GoogleMobileAds.Api
{
	public enum PurchaseResolutionType {
		Failure,
		Success,
		Cancelled,
		InvalidProduct
	}
}
