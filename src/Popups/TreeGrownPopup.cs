/*
 * Pays a tree-grown reward once per opening. The plain claim pays the earning. The x2 button plays
 * a rewarded video, and a successful view raises a flag that Update turns into a double payout on
 * the next frame. Claim sends the coins flying to the menu's coin counter, clears the grow-popup
 * wait flag and closes.
 */
using LorleRo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown when a tree reaches a new ten-level band: pays the earning, or twice it after a video.
/// Closing lets the next grown popup come.
/// </summary>
public class TreeGrownPopup : Popup
{
    [SerializeField]
    private Text earningText;
    [SerializeField]
    private GameObject claimX2ButtonObj;

    private double earning;
    private bool received;
    /// <summary>
    /// Set inside the ad callback and read in Update, so the payout and its analytics event happen
    /// in Update rather than in the callback.
    /// </summary>
    private bool watchVideoCompleted;

    public void OnOpen(double earning)
    {
        this.earning = earning;
        // Reset on every opening so the same popup object can pay again.
        received = false;
        earningText.text = earning.ToCurrency();
        // The x2 button appears only if a video is ready at the moment of opening.
        claimX2ButtonObj.SetActive(AdsGameManager.Instance.IsVideoReady());
        SoundManager.instance.PlayProgressCompleted();
    }

    public void OnClaimButtonClick()
    {
        Claim(earning);
    }

    public void OnClaimX2ButtonClick()
    {
        // Once paid, further x2 clicks start no video.
        if (received) return;
        AdsGameManager.Instance.CheckReloadVideo(() =>
        {
            if (AdsGameManager.Instance.IsVideoReady())
            {
                AdsGameManager.Instance.ShowVideo((t) =>
                {
                    // A video not watched to the end pays nothing. The close callback does
                    // nothing, so the popup stays open for a plain claim.
                    if (t)
                    {
                        watchVideoCompleted = true;
                    }
                }, () => { });
            }
        });
    }

    private void Update()
    {
        if (watchVideoCompleted)
        {
            // The flag is cleared before claiming so one completed video pays only once.
            watchVideoCompleted = false;
            MyFirebase.Instance.SendLogEvent("WATCH_VIDEO_TREE_GROWN_X2");
            Claim(2 * earning);
        }
    }

    private void Claim(double value)
    {
        // Guards both buttons, so whichever claim comes first is the only payout.
        if (received) return;
        received = true;
        SoundManager.instance.PlaySoundButton();
        // FlyViewManager is a static instance, so its target text, target transform and parent are
        // set here before every Collect.
        FlyViewManager.instance.StoreSth = Menu.instance.coinFlyTargetText;
        FlyViewManager.instance.SetTargetTran(Menu.instance.coinFlyTargetObject.transform);
        FlyViewManager.instance.FlyObjParent = FlyViewManager.instance.transform;
        FlyViewManager.instance.Collect(value, transform.position);
        GameSetting.WaittingToShowGrowPopup = false;
        Close();
    }
}
