/*
 * Opens the policy popup at start when GameSetting.TermOfServiceShow is true.
 */
using UnityEngine;

public class CheckShowPolicyPopup : MonoBehaviour
{
    [SerializeField] private BaseScene baseScene;
    void Start()
    {
        if (GameSetting.TermOfServiceShow)
        {
            baseScene.OpenPopup<PolicyPopup>("Popups/PolicyPopup");

            return;
        }
    }
}
