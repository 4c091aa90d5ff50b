/*
 * Clears all PlayerPrefs while the tutorial-done flag is unset. The terms-of-service setting is
 * written back only if it was false, and the changes are then saved.
 */
using UnityEngine;

public class TutorialCheckHomeScene : MonoBehaviour
{
    private void Start()
    { 
        if(PlayerPrefsX.GetBool(GameSetting.Tutorial_Done_Key, false) == false)
        {
            bool term_of_service_is_show = GameSetting.TermOfServiceShow;
            PlayerPrefs.DeleteAll();

            if (term_of_service_is_show == false)
            {
                GameSetting.TermOfServiceShow = false;
            }

            PlayerPrefs.Save();
        }
    }
}
