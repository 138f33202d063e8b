// Stand-in for Unity IAP (UnityEngine.Purchasing): a store with no catalog or payment provider here, so prices are unknown and every purchase fails as not paid, unless a test's own call sets StoreController.PaysPurchases.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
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
		/// <summary>Unified receipt JSON {"Store","TransactionID","Payload"} of the last purchase, null before one.</summary>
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

		private static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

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
			if (product == null || WithID(product.id) != product)
			{
				onFailed(product, PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (!PaysPurchases)
			{
				onFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			string token = Guid.NewGuid().ToString("N");
			JsonObject purchase = new JsonObject
			{
				["orderId"] = "GPA." + Guid.NewGuid().ToString("N"),
				["productId"] = product.id,
				["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
				["purchaseState"] = 0,
				["purchaseToken"] = token
			};
			JsonObject payload = new JsonObject { ["json"] = purchase.ToJsonString(s_json), ["signature"] = string.Empty };
			product.receipt = new JsonObject
			{
				["Store"] = "GooglePlay",
				["TransactionID"] = token,
				["Payload"] = payload.ToJsonString(s_json)
			}.ToJsonString(s_json);
			onPurchased(product);
		}
	}
}
