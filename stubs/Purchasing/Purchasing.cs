// Stand-in for Unity IAP (UnityEngine.Purchasing): a store with no catalog or payment provider here, so prices are unknown and every purchase fails as not paid, unless a test's own call sets StoreController.PaysPurchases.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace UnityEngine.Purchasing
{
	public class ProductMetadata
	{
		public string localizedPriceString = string.Empty;
		public decimal localizedPrice;
		public string isoCurrencyCode = string.Empty;
	}

	public class Product
	{
		public readonly string id;
		public readonly ProductMetadata metadata = new ProductMetadata();
		/// <summary>Unified receipt JSON of the last purchase, null before one: its "Payload" holds, as text, {"json": the purchase data as text}.</summary>
		public string receipt { get; internal set; }

		internal Product(string productId)
		{
			id = productId;
		}
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined,
		ProductUnavailable
	}

	public class StoreController
	{
		/// <summary>Set only by a test's own call: while false every purchase is declined.</summary>
		public static bool PaysPurchases;

		private readonly Dictionary<string, Product> m_products = new Dictionary<string, Product>();

		/// <summary>The product of a store id; null for an empty id.</summary>
		public Product WithID(string productId)
		{
			if (string.IsNullOrEmpty(productId))
				return null;
			Product product;
			if (!m_products.TryGetValue(productId, out product))
			{
				product = new Product(productId);
				m_products[productId] = product;
			}
			return product;
		}

		public void InitiatePurchase(Product product, Action<Product> onPurchased, Action<Product, PurchaseFailureReason> onFailed)
		{
			if (product == null)
			{
				onFailed(product, PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (!PaysPurchases)
			{
				onFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			JsonObject purchase = new JsonObject { ["orderId"] = "GPA." + Guid.NewGuid().ToString("N"), ["productId"] = product.id };
			JsonObject payload = new JsonObject { ["json"] = purchase.ToJsonString() };
			product.receipt = new JsonObject { ["Payload"] = payload.ToJsonString() }.ToJsonString();
			onPurchased(product);
		}
	}
}
