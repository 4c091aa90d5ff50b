/*
 * Handles one tab button. Its interactable flag follows the tutorial manager's show flag for this
 * tab, checked at Start and again whenever On_Button_Show is raised. A click closes the panel if
 * this tab is already open. Otherwise it asks Tab to switch to this tab, shows the active sprite
 * and clears the tab's notification. The sprite is shared with Tab, which resets all four buttons
 * to inactive on every switch or close.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabButtonClick : MonoBehaviour
{
    [SerializeField]
    private Sprite activeSprite;
    [SerializeField]
    private Sprite deactiveSprite;
    [SerializeField]
    private Image image;
    [SerializeField]
    private Tab tab;
    [SerializeField]
    private Button button;
    /// <summary>
    /// The tab this button opens. Tab.OpenTab also uses it to find this button.
    /// </summary>
    public Tab.TabState state;

    void Start()
    {
        EventDispacher.AddListener(EventName.On_Button_Show, OnButtonShow);
        CheckButtonStatus();
    }

    private void OnDestroy()
    {
        EventDispacher.RemoveListener(EventName.On_Button_Show, OnButtonShow);
    }

    private void OnButtonShow()
    {
        CheckButtonStatus();
    }

    private void CheckButtonStatus()
    {
        TutorialManager tutorialManager = TutorialManager.instance;
        // Hide has no case, so a button whose state is Hide keeps whatever interactable value it
        // already had.
        switch (state)
        {
            case Tab.TabState.Tree:
                if(tutorialManager.TreeButtonShow)
                {
                    button.interactable = true;
                } else
                {
                    button.interactable = false;
                }
                break;
            case Tab.TabState.PowerUp:
                if (tutorialManager.PowerUpButtonShow)
                {
                    button.interactable = true;
                }
                else
                {
                    button.interactable = false;
                }
                break;
            case Tab.TabState.Spin:
                if (tutorialManager.SpinButtonShow)
                {
                    button.interactable = true;
                }
                else
                {
                    button.interactable = false;
                }
                break;
            case Tab.TabState.SpecialTree:
                if (tutorialManager.SpecialButtonShow)
                {
                    button.interactable = true;
                }
                else
                {
                    button.interactable = false;
                }
                break;
        }
        
    }

    public void OnClick()
    {
        // Clicks are dropped during a tree-move animation, a bird click, a panel slide or a wheel
        // spin.
        if (Menu.instance.IsMovingTreeAnimated || BirdFlyManager.instance.clicking) return;
        if (!tab.IsAnimated && !SpinManager.instance.Spinning)
        {
            // Clicking the open tab closes the panel. Close resets every sprite when it proceeds,
            // and its completion sets this button's sprite to inactive once more.
            if (tab.tabState == state)
            {
                tab.PlaySoundShowTab();
                tab.Close(delegate
                {
                    image.sprite = deactiveSprite;
                });
                return;
            }
            tab.OnClick(state);
            // Set after tab.OnClick, because that call's DeActivateSprite would otherwise
            // overwrite it.
            image.sprite = activeSprite;
            // Clears the notification badge of the tab just opened. Hide has no case here.
            switch (state)
            {
                case Tab.TabState.Tree:
                    NotificationCenter.instance.UpdateNotification(false, NotificationCenter.NotificationType.TreeNotification);
                    break;
                case Tab.TabState.PowerUp:
                    NotificationCenter.instance.UpdateNotification(false, NotificationCenter.NotificationType.PowerupNotification);
                    break;
                case Tab.TabState.Spin:
                    NotificationCenter.instance.UpdateNotification(false, NotificationCenter.NotificationType.SpinNotification);
                    break;
                case Tab.TabState.SpecialTree:
                    NotificationCenter.instance.UpdateNotification(false, NotificationCenter.NotificationType.SpecialTreeNotification);
                    break;
            }
        }
    }

    public void DeactivateSprite()
    {
        image.sprite = deactiveSprite;
    }
}
