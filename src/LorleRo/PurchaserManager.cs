using System.Collections.Generic;
using Billing;
using UnityEngine;

namespace LorleRo
{
    /// <summary>
    /// The game's side of the billing store. The first non-consumable product is remove ads: once it
    /// is bought, ads are removed for good (the KEY_REMOVE_ADS flag that AdsGameManager reads).
    /// </summary>
    public class PurchaserManager : Singleton<PurchaserManager>
    {
        [SerializeField] private List<string> listKeyNonConsumable = new List<string> { "remove_ads" };

        public List<string> ListKeyNonConsumable
        {
            get { return listKeyNonConsumable; }
        }

        public bool IsPurchasedProductId(string productId)
        {
            return BillingStore.IsPurchased(productId);
        }

        /// <summary>
        /// The store's price text, or null when the store gives none.
        /// </summary>
        public string GetPriceByProductId(string productId)
        {
            return BillingStore.GetPrice(productId);
        }

        public void BuyProductId(string productId, Callback onPurchased, Callback onFailed)
        {
            BillingStore.Buy(productId, () =>
            {
                if (productId == listKeyNonConsumable[0])
                {
                    PlayerPrefsX.SetBool("KEY_REMOVE_ADS", true);
                    if (AdsGameManager.Instance != null)
                    {
                        AdsGameManager.Instance.RemoveAds(true);
                    }
                    MyFirebase.Instance.SendLogEvent(FirebaseEventName.BUY_REMOVE_ADS_KEY);
                }
                onPurchased?.Invoke();
            }, reason =>
            {
                Debug.LogError(productId + " purchase failed: " + reason);
                onFailed?.Invoke();
            });
        }
    }
}
