// Stands in for Simple Android Notifications (Assets.SimpleAndroidNotifications): local notifications
// scheduled with a delay and cancelled by id. The pending ones are kept in Scheduled (a new one with the
// same id replaces the old, as on Android); each change prints "[notify] ...".
using System;
using System.Collections.Generic;
using Assets.SimpleAndroidNotifications.Data;

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        private static readonly List<NotificationParams> scheduled = new List<NotificationParams>();

        public static IReadOnlyList<NotificationParams> Scheduled
        {
            get { return scheduled; }
        }

        public static int SendCustom(NotificationParams notificationParams)
        {
            scheduled.RemoveAll(n => n.Id == notificationParams.Id);
            scheduled.Add(notificationParams);
            Console.Error.WriteLine("[notify] scheduled " + notificationParams.Id + " in " + notificationParams.Delay
                + " (at " + DateTime.Now.Add(notificationParams.Delay).ToString("yyyy-MM-dd HH:mm:ss") + "): "
                + notificationParams.Title + " - " + notificationParams.Message);
            return notificationParams.Id;
        }

        public static void Cancel(int id)
        {
            if (scheduled.RemoveAll(n => n.Id == id) > 0)
            {
                Console.Error.WriteLine("[notify] cancelled " + id);
            }
        }
    }
}

namespace Assets.SimpleAndroidNotifications.Data
{
    using Assets.SimpleAndroidNotifications.Enums;
    using UnityEngine;

    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public bool Sound;
        public bool Vibrate;
        public bool Light;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
    }
}

namespace Assets.SimpleAndroidNotifications.Enums
{
    public enum NotificationIcon
    {
        Garden
    }
}
