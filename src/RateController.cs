/*
 * Decides whether to open the rate popup through the scene. It opens only past a configured level,
 * only on levels that are multiples of a configured step, and only with a configured percent
 * chance.
 */
using UnityEngine;

public class RateController : MonoBehaviour
{
    [SerializeField]
    BaseScene baseScene;

    public const string Rate_Show_Key = "Rate_Show_Key";

    public static RateController instance;

    void Awake()
    {
        instance = this;
    }

    void ShowRatePopup()
    {
        baseScene.OpenPopup<RatePopup>("Popups/RatePopup", null, true);
    }

    public void CheckAndShowRatePopup()
    {
        int curLevelIndex = LevelManager.Instance.CurrentLevel.Index;

        //check level
        if(curLevelIndex > GameConfigManager.Instance.LevelAllowShowPopupRate)
        {
            //check random
            bool checkByRandom = Random.Range(0, 100) < GameConfigManager.Instance.PercentShowRatePopup;
            // With a step of 5, levels 10 and 15 qualify.
            bool checkByLevelAgain = curLevelIndex % GameConfigManager.Instance.StepRateShowRatePopup == 0;
            if(checkByRandom && checkByLevelAgain)
            {
                ShowRatePopup();
            }
        }
    }
}
