using System;

/// <summary>
/// The text of one local notification.
/// </summary>
[Serializable]
public class NotificationData
{
    public string title;
    public string message;
}
