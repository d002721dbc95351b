// Stand-in for the Google Play billing plug-in (Prime31's GoogleIAB). No store is reached; it
// answers on the next frame as the store would. Every purchase is refused as unpaid, unless a
// test's own call set GoogleIAB.paid; the sku prices are empty unless a test set them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public override string ToString() { return productId; }
	}

	public class GoogleSkuInfo
	{
		public string productId;
		public string price;
	}

	public static class GoogleIAB
	{
		// Set only by a test.
		public static bool paid;
		public static readonly Dictionary<string, string> prices = new Dictionary<string, string>();

		public static void init(string publicKey) { Engine.Later(GoogleIABManager.BillingSupported); }

		public static void queryInventory(string[] skus)
		{
			List<GoogleSkuInfo> infos = skus.Select(s => new GoogleSkuInfo { productId = s, price = prices.TryGetValue(s, out string p) ? p : string.Empty }).ToList();
			Engine.Later(() => GoogleIABManager.InventorySucceeded(new List<GooglePurchase>(), infos));
		}

		public static void purchaseProduct(string sku)
		{
			bool isPaid = paid;
			Engine.Later(() => GoogleIABManager.Purchased(sku, isPaid));
		}

		// Nothing is owned here, so there is nothing to consume.
		public static void consumeProduct(string sku) { Engine.Later(() => GoogleIABManager.ConsumeFailed(sku)); }
	}

	public class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }

		internal static void InventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			queryInventorySucceededEvent?.Invoke(purchases, skus);
		}

		internal static void Purchased(string sku, bool isPaid)
		{
			if (isPaid) purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
			else purchaseFailedEvent?.Invoke("unpaid", 1);
		}

		internal static void ConsumeFailed(string sku) { consumePurchaseFailedEvent?.Invoke("item not owned: " + sku); }
	}
}
