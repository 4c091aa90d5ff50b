/*
 * Turns the Escape key into an exit prompt. When no tutorial, daily reward, spin reward or other
 * popup is up, it shows an interstitial ad, and the ad's callback opens the exit popup;
 * isShowPopup blocks repeat presses from the moment a prompt starts.
 */
using UnityEngine;

public class CheckQuitGame : MonoBehaviour
{
    #region Serialized Variables
    [SerializeField] private BaseScene baseScene;
    #endregion

    #region Private Variables
    public static CheckQuitGame instance;
    public bool isShowPopup;
    #endregion

    #region UNITY CALLBACKS
    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !isShowPopup)
        {
            // Each guard below returns without setting isShowPopup, so a later press can try again
            // once the blocking state has cleared.
            if (TutorialManager.instance.TutorialShow)
            {
                return;
            }

            if (!TutorialManager.instance.TutorialDone)
            {
                return;
            }
            if (Singleton<Textures.UI.popup.DailyReward.DailyRewardController>.Instance.isShowDaily)
            {
                return;
            }
            if (baseScene.currentPopups.Count > 0)
            {
                return;
            }
            if (SpinManager.instance.WaitingToShowRewardPopup)
            {
                return;
            }

            
            // Set before the ad starts, so presses made while the ad plays are ignored.
            isShowPopup = true;

            LorleRo.AdsGameManager.Instance.ShowInterstitial(() =>
            {
                baseScene.OpenPopup<ExitPopup>("Popups/ExitPopup", (popup) =>
                {
                    popup.OnOpen();

                });
            });
        }
    }

    /// <summary>
    /// Inspector test hook that opens the popup directly, skipping every guard and the ad.
    /// </summary>
    [ContextMenu("Show Quit Popup")]
    void TestShowQuitPopup()
    {
        isShowPopup = true;

        baseScene.OpenPopup<ExitPopup>("Popups/ExitPopup", (popup) =>
        {
            popup.OnOpen();

        });
    }
    #endregion
}
