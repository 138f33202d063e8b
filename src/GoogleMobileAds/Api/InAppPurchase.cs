/*
 * Declares in-app purchase contracts. A custom processor receives purchases that record a
 * PurchaseResolutionType. A default processor checks SKUs, handles completed results that can be
 * finished, and supplies an Android public key.
 */
namespace GoogleMobileAds.Api
{
	public interface ICustomInAppPurchase {

		string ProductId { get; }

		void RecordResolution(PurchaseResolutionType resolution);

	}

	public interface ICustomInAppPurchaseProcessor {

		void ProcessInAppPurchase(ICustomInAppPurchase purchase);

	}

	public interface IDefaultInAppPurchaseProcessor {

		void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

		bool IsValidPurchase(string sku);

		string AndroidPublicKey { get; }

	}

	public interface IInAppPurchaseResult {

		string ProductId { get; }

		void FinishPurchase();

	}
}
