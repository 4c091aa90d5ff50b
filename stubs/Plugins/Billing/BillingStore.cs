// Stands in for the platform billing store (an in-app purchase plug-in over Google Play / App Store).
// It answers unpaid: nothing is owned and a purchase is declined with its reason. Prices come from the
// local table Prices (product id -> price text) that the host fills. Only a test marks a product owned,
// with MarkPurchasedForTest; buying an owned product then succeeds, as a store restores it.
using System;
using System.Collections.Generic;

namespace Billing
{
    public static class BillingStore
    {
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();

        private static readonly HashSet<string> purchased = new HashSet<string>();

        public static string GetPrice(string productId)
        {
            string price;
            return Prices.TryGetValue(productId, out price) ? price : null;
        }

        public static bool IsPurchased(string productId)
        {
            return purchased.Contains(productId);
        }

        public static void Buy(string productId, Action onPurchased, Action<string> onFailed)
        {
            Console.Error.WriteLine("[store] buy " + productId + " (" + (GetPrice(productId) ?? "no price") + ")");
            if (purchased.Contains(productId))
            {
                Console.Error.WriteLine("[store] " + productId + " is owned: restored");
                onPurchased();
                return;
            }
            string reason = Prices.ContainsKey(productId) ? "payment declined: no payment method" : "product unavailable";
            Console.Error.WriteLine("[store] " + productId + " not bought: " + reason);
            onFailed(reason);
        }

        // For tests only: the store reports the product as owned from now on.
        public static void MarkPurchasedForTest(string productId)
        {
            purchased.Add(productId);
        }
    }
}
