/*
 * Runs a step that only waits for Completed, which ends it and opens the UpgradeBooster step.
 * Ending it also strips any Canvas left on the miracle rain activator.
 */
using UnityEngine;
using UnityEngine.UI;



public class LookYourBoosterIsActiveTutorialStep : TutorialStep
{
    #region Par1

    [SerializeField] private Transform miracleRainActivator;
    [SerializeField] private RectTransform containerTrans;

    [SerializeField] private float offset;

    #endregion Par1

    #region Par2

    public override void Activate()
    {
    }

    public void Completed()
    {
        TutorialManager instance = TutorialManager.instance;
        instance.CompletedCurrentStep();
        instance.Activate(TutorialType.UpgradeBooster);
    }

    public override void DeActivate()
    {
        //Get the current canvas
        Canvas canvas = miracleRainActivator.gameObject.GetComponent<Canvas>();
        // GetComponent gives null when there is no Canvas, so the destroy is skipped then.
        if(canvas != null)
        {
            DestroyImmediate(canvas);
        }
    }
    #endregion Par2
}
