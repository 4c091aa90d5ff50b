/*
 * Plays the show animation when activated, and on tap completes the current step and activates the
 * open-plant-menu step.
 */
using UnityEngine;

public class TapToContinueTutorialStep : TutorialStep
{
    public override void Activate()
    {
        AnimationShow();
    }

    public void Completed()
    {
        TutorialManager.instance.CompletedCurrentStep();
        TutorialManager.instance.Activate(TutorialType.TapToOpenPlantMenu);
    }

    public override void DeActivate()
    {
    }
}
