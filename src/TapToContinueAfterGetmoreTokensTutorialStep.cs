/*
 * Shows a reward popup whose amount is the first tree's max-level upgrade cost, then on tap flies
 * that many coins to the menu's coin counter and moves the tutorial on. Activate stores the
 * amount, and Completed pays out that stored value, so Activate must run first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TapToContinueAfterGetmoreTokensTutorialStep : TutorialStep
{
    [SerializeField] private GameObject rewardContainer;
    [SerializeField] private GameObject topBannerCoinObj;
    [SerializeField] private Text rewardText;

    private double addenCoin;
    public override void Activate()
    {
        // The amount is captured once here, so the coins paid in Completed always match the figure
        // written into rewardText.
        addenCoin = TreeViewManager.instance.GetFirstTreeUpgradeMaxLevelCost();
        rewardText.text = addenCoin.ToCurrency();
        AnimationShow();
    }

    public void Completed()
    {
        AnimationShow();
        FlyViewManager.instance.StoreSth = Menu.instance.coinFlyTargetText;
        FlyViewManager.instance.SetTargetTran(Menu.instance.coinFlyTargetObject.transform);
        FlyViewManager.instance.FlyObjParent = FlyViewManager.instance.transform;
        // The target text, target transform and parent are all set before Collect starts, because
        // Collect flies the coins to them; the callback queues the upgrade-tree step and then
        // activates the plant-menu step.
        FlyViewManager.instance.Collect(addenCoin, transform.position, false, delegate
        {
            TutorialManager.instance.SetTutorialStepDataShow(TutorialType.TapToUpgradeTree);
            TutorialManager.instance.Activate(TutorialType.TapToOpenPlantMenuAfterGetMoreTokens);
        });
        // The current step completes here, without waiting for the Collect callback.
        TutorialManager.instance.CompletedCurrentStep();

        PlaySoundCollectOxy();
        rewardContainer.SetActive(false);
    }

    public void PlaySoundCollectOxy()
    {
        SoundManager.instance.PlayCollectOxy();
    }

    public override void DeActivate()
    {
    }
}
