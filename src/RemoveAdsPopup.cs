/*
 * Popup offering the remove-ads purchase of the first non-consumable product, showing its store
 * price when one is known. A successful purchase broadcasts Remove_Ads_Done and closes the popup
 * with its sound; a failed purchase is only logged.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LorleRo;

public class RemoveAdsPopup : Popup
{
    public Text txtPrice;

    protected override void Start()
    {
        // Repeats the base scale-in instead of calling the base Start, then adds the price.
        closing = false;
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);

        if (PurchaserManager.Instance != null)
        {
            string price = PurchaserManager.Instance.GetPriceByProductId(PurchaserManager.Instance.ListKeyNonConsumable[0]);
            // A null or empty price keeps the text that was set in the scene.
            if (!string.IsNullOrEmpty(price))
            {
                txtPrice.text = price;
            }
        }
    }

    public void OnRemoveAdsButtonClick()
    {
        // Without a purchaser manager, the click does nothing.
        if(PurchaserManager.Instance != null)
        {
            PurchaserManager.Instance.BuyProductId(PurchaserManager.Instance.ListKeyNonConsumable[0],
                () =>
                {
                    EventDispacher.Dispatch("Remove_Ads_Done");
                    ClosePopup();
                },
                () =>
                {
                    Debug.LogError(PurchaserManager.Instance.ListKeyNonConsumable[0] + " purchase Failed");
                }
                );
        }
    }

    public void PlaySoundButtonClick()
    {
        SoundManager.instance.PlaySoundButton();
    }

    public void ClosePopup()
    {
        SoundManager.instance.PlayShowHidePopup();
        Close();
    }
}
