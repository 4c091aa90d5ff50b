/*
 * Holds the four tab badge objects and hides them all when the component wakes. Other code turns
 * one badge on or off by type. CanShowNotification reports whether the tutorial is done, and
 * callers use it to decide whether a badge may be shown.
 */
using UnityEngine;

/// <summary>
/// The badges on the tab buttons that point the player to something new in a tab.
/// </summary>
public class NotificationCenter : MonoBehaviour
{
    /// <summary>
    /// Each value selects one serialized badge object in UpdateNotification.
    /// </summary>
    public enum NotificationType
    {
        TreeNotification,
        PowerupNotification,
        SpinNotification,
        SpecialTreeNotification
    }

    /// <summary>
    /// Set in Awake. It stays null until a NotificationCenter wakes, and the last one to wake
    /// replaces any earlier one.
    /// </summary>
    public static NotificationCenter instance;

    [SerializeField] private GameObject treeNotification;
    [SerializeField] private GameObject powerupNotification;
    [SerializeField] private GameObject spinNotification;
    [SerializeField] private GameObject specialTreeNotification;

    private void Awake()
    {
        instance = this;
        treeNotification.SetActive(false);
        powerupNotification.SetActive(false);
        spinNotification.SetActive(false);
        specialTreeNotification.SetActive(false);
    }

    /// <summary>
    /// No badge while the tutorial leads the player.
    /// </summary>
    public bool CanShowNotification()
    {
        // UpdateNotification does not call this, so callers must check it themselves before
        // showing a badge.
        return TutorialManager.instance.TutorialDone;
    }

    public void UpdateNotification(bool show, NotificationType type)
    {
        // A value with no case here changes nothing.
        switch (type)
        {
            case NotificationType.TreeNotification:
                treeNotification.SetActive(show);
                break;
            case NotificationType.PowerupNotification:
                powerupNotification.SetActive(show);
                break;
            case NotificationType.SpinNotification:
                spinNotification.SetActive(show);
                break;
            case NotificationType.SpecialTreeNotification:
                specialTreeNotification.SetActive(show);
                break;
        }
    }
}
