/*
 * Schedules Android local notifications. A daily reminder is set on start, a bug notification on
 * quit, and on pause a chain of free-spin, booster and quit-game notifications, each moved into
 * configured hours of the day. Times are handled as seconds since midnight through TimePicker, and
 * delays are worked out from the current clock and from windows parsed out of GameConfigManager
 * strings. Start must run first, because it parses the windows the delay helpers read and creates
 * the timer that CancelBugNotify checks. Each kind has its own id so it can be cancelled alone.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Assets.SimpleAndroidNotifications.Data;
using Assets.SimpleAndroidNotifications.Enums;
using UnityEngine;
using Random = UnityEngine.Random;

[System.Serializable]
public class TimePicker
{
    [Range(0, 23)]
    public int Hour;

    [Range(0, 59)]
    public int Minute;

    [Range(0, 59)]
    public int Second;

    /// <summary>
    /// Gives seconds since midnight; for example, 07:30:15 gives 25200 + 1800 + 15 = 27015. The
    /// Range limits apply only in the inspector.
    /// </summary>
    public int GetTotalSeconds()
    {
        return Hour * 3600 + Minute * 60 + Second;
    }
    public TimePicker()
    {

    }
    public TimePicker(System.DateTime date)
    {
        Hour = date.Hour;
        Minute = date.Minute;
        Second = date.Second;
    }
}

/// <summary>
/// One window of the day, from startTime to endTime, both given as times of day.
/// </summary>
[System.Serializable]
public class ValidTime
{
    public TimePicker startTime;
    public TimePicker endTime;
}

public class LocalNotificationController : MonoBehaviour
{
    private const string RandomBugTimerKey = "RandomBugTimer";
    private const int DailyNotificationId = 99999;
    private const int BugNotificationId = 88888;

    /// <summary>
    /// Equals 24 × 3600; every time-of-day value is taken modulo this.
    /// </summary>
    private int secondsPerDay = 86400;

    /// <summary>
    /// Overwritten at start from config in whole days; for example, 2 days gives 172800.
    /// </summary>
    public int delaySeconds;

    public bool usingSound = true;
    public bool usingVibrate = true;
    public bool usingLight = true;
    public static LocalNotificationController instance;

    /// <summary>
    /// Holds the first parsed window, and both GetDelayTime overloads read only this one.
    /// </summary>
    public TimePicker StartValildTime;
    public TimePicker EndValidTime;
    [Header("---------------------------End------------------------------------")]
    [SerializeField] List<ValidTime> validTimes = new List<ValidTime>();
    [SerializeField] List<ValidTime> bugNotiValidTimes = new List<ValidTime>();

    [SerializeField] private NotificationData[] notificationDatas;
    [SerializeField] private NotificationData[] bugNotificationDatas;

    [Header("--------------------Notification Data-----------------------")]
    [SerializeField] NotificationData miracleRainNotificationData;
    [SerializeField] NotificationData antiBugNotificationData;
    [SerializeField] NotificationData beLikeBeeNotificationData;
    [SerializeField] NotificationData spinReadyNotificationData;
    [SerializeField] NotificationData quitGameNotificationData;

    /// <summary>
    /// Keyed timer whose completion calls the board's RandomPercentBugForNotification.
    /// </summary>
    private Timer randomBugTimer;

    private const int MiracleRainNotificationId = 77777;
    private const int AntiBugNotificationId = 66666;
    private const int BeLikeBeeNotificationId = 55555;
    private const int SpinReadyNotificationId = 44444;
    private const int QuitGameNotificationId = 33333;

    [Space]
    [Header("Test")]
    public bool isNotiTest;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        GetValidTimeData();
        GetBugNotiValidTimeData();

        // Clears anything still scheduled under these ids before the daily reminder is queued
        // again.
        NotificationManager.Cancel(DailyNotificationId);
        NotificationManager.Cancel(BugNotificationId);

        NotificationManager.Cancel(MiracleRainNotificationId);
        NotificationManager.Cancel(AntiBugNotificationId);
        NotificationManager.Cancel(BeLikeBeeNotificationId);
        NotificationManager.Cancel(SpinReadyNotificationId);
        NotificationManager.Cancel(QuitGameNotificationId);

        Notify(DailyNotificationId, GetDelayTime(), getARandomNotification());

        // Created here so CancelBugNotify always has a timer to check; InvokeBugNotify later
        // replaces it.
        randomBugTimer = new Timer(RandomBugTimerKey, false);
        randomBugTimer.OnComplete += OnRandomBugNotification;

        // Test path that sends a second daily notification with the same id, 10 seconds out.
        if (isNotiTest || (TestNextDayForReward.Instance != null && TestNextDayForReward.Instance.isTestNotification))
        {
            Notify(DailyNotificationId, 10, getARandomNotification());
        }
    }

    void OnRandomBugNotification()
    {
        BoardView.instance.RandomPercentBugForNotification();
    }

    public void Notify(int notificationId, int delayTime, NotificationData notificationData)
    {
        // Delay is in whole seconds from now. The other fields come from the notification data and
        // from the sound, vibrate and light flags.
        NotificationManager.SendCustom(new NotificationParams
        {
            Id = notificationId,
            Delay = System.TimeSpan.FromSeconds(delayTime),
            Title = notificationData.title,
            Message = notificationData.message,
            Ticker = "Ticker",
            Sound = usingSound,
            Vibrate = usingVibrate,
            Light = usingLight,
            SmallIcon = NotificationIcon.Garden,
            SmallIconColor = new Color(0, 0.5f, 0),
            LargeIcon = "app_icon"
        });
    }

    int GetDelayTime()
    {
        TimePicker currentTimePicker = new TimePicker(System.DateTime.Now);

        int currentTime = currentTimePicker.GetTotalSeconds();

        int startTime = StartValildTime.GetTotalSeconds();
        int endTime = EndValidTime.GetTotalSeconds();

        // The time of day the delay lands on, wrapped past midnight.
        int targetTime = (currentTime + delaySeconds) % secondsPerDay;

        if (targetTime < startTime || targetTime > endTime)
        {
            // Counts whole days in the delay. For example, with a delay of 86400, now 08:00
            // (28800) and window 09:00–21:00: target 28800 < 32400, so the result is 86400 + r −
            // 28800. With r = 40000 that gives 97600, tomorrow at 11:06:40.
            int times = delaySeconds / secondsPerDay;

            if (targetTime < startTime)
            {
                return times * secondsPerDay + Random.Range(startTime, endTime) - currentTime;
            }
            else
            {
                // Past the window's end, the extra day moves the random time into the following
                // day's window.
                return (times + 1) * secondsPerDay + Random.Range(startTime, endTime) - currentTime;
            }
        }
        else
        {
            // Already inside the window, so the configured delay is used unchanged.
            return delaySeconds;
        }
    }

    int GetDelayTime(int delaySecond, bool ignoreWhenBiggerLastTime = false)
    {
        TimePicker currentTimePicker = new TimePicker(System.DateTime.Now);

        int currentTime = currentTimePicker.GetTotalSeconds();

        int startTime = StartValildTime.GetTotalSeconds();
        int endTime = EndValidTime.GetTotalSeconds();

        int targetTime = (currentTime + delaySecond) % secondsPerDay;

        if (targetTime < startTime || targetTime > endTime)
        {
            // Out of valid time => delay with random 
            if (targetTime < startTime)
            {
                // Random.Range on ints excludes the end, so the result lands in [start, end).
                // Example: now 07:00 with a 3600 delay gives target 28800 < 32400, so the result
                // is r − 25200. A target past midnight keeps the day it falls on.
                return (currentTime + delaySecond) / secondsPerDay * secondsPerDay + Random.Range(startTime, endTime) - currentTime;
            }

            // With the flag set, a target after the window returns 0, which InvokeNotifyWhenPause
            // takes as "send nothing".
            if (ignoreWhenBiggerLastTime) return 0;

            // Otherwise it picks a random time in tomorrow's window, counted from today. For
            // example, now 22:00 (79200) and r = 40000 give 86400 + 40000 − 79200 = 47200.
            return secondsPerDay + Random.Range(startTime, endTime) - currentTime;
        }
        else
        {
            return delaySecond;
        }
    }

    void GetValidTimeData()
    {
        // Config gives days, converted here to seconds for GetDelayTime.
        delaySeconds = GameConfigManager.Instance.DayToSendNotification * secondsPerDay;

        validTimes.Clear();

        // Expects comma-separated HH:MM:SS-HH:MM:SS pairs. int.Parse throws on a non-numeric part,
        // and a missing part throws on indexing.
        List<string> timeStr = GameConfigManager.Instance.NotiValidTime.Split(',').ToList();

        for (int i = 0; i < timeStr.Count; i++)
        {
            ValidTime validTime = new ValidTime();
            TimePicker start = new TimePicker();
            TimePicker end = new TimePicker();

            List<string> times = timeStr[i].Split('-').ToList();

            List<string> times0 = times[0].Split(':').ToList();
            start.Hour = int.Parse(times0[0]);
            start.Minute = int.Parse(times0[1]);
            start.Second = int.Parse(times0[2]);

            times0.Clear();
            times0 = times[1].Split(':').ToList();

            end.Hour = int.Parse(times0[0]);
            end.Minute = int.Parse(times0[1]);
            end.Second = int.Parse(times0[2]);

            validTime.startTime = start;
            validTime.endTime = end;

            validTimes.Add(validTime);

            // Each pass re-reads index 0, so StartValildTime and EndValidTime always hold the
            // first window.
            StartValildTime = validTimes[0].startTime;
            EndValidTime = validTimes[0].endTime;
        }
    }

    void GetBugNotiValidTimeData()
    {
        bugNotiValidTimes.Clear();

        // Same format as the general windows; all pairs are kept, and GetBugDelayTime walks them
        // in list order.
        List<string> timeStr = GameConfigManager.Instance.BugNotiValidTime.Split(',').ToList();

        for (int i = 0; i < timeStr.Count; i++)
        {
            ValidTime validTime = new ValidTime();

            TimePicker start = new TimePicker();
            TimePicker end = new TimePicker();

            List<string> times = timeStr[i].Split('-').ToList();

            List<string> time0 = times[0].Split(':').ToList();
            start.Hour = int.Parse(time0[0]);
            start.Minute = int.Parse(time0[1]);
            start.Second = int.Parse(time0[2]);

            List<string> time1 = times[1].Split(':').ToList();
            end.Hour = int.Parse(time1[0]);
            end.Minute = int.Parse(time1[1]);
            end.Second = int.Parse(time1[2]);

            validTime.startTime = start;
            validTime.endTime = end;

            bugNotiValidTimes.Add(validTime);
        }
    }

    [ContextMenu("Bug Delay Time")]
    int GetBugDelayTime()
    {
        TimePicker currentTimePicker = new TimePicker(System.DateTime.Now);

        int currentTime = currentTimePicker.GetTotalSeconds();

        int delayTime = PowerUpManager.Instance.AntibugActivateTime();

        int startTime, endTime;
        int days = 0;
        // The day offset of the target; for example, now 20:00 (72000) plus 3600 gives 75600,
        // which is day 0.
        days += (currentTime + delayTime) / secondsPerDay;

        for (int i = 0; i < bugNotiValidTimes.Count; i++)
        {
            var active = bugNotiValidTimes[i];
            startTime = active.startTime.GetTotalSeconds();
            endTime = active.endTime.GetTotalSeconds();
            // The first window in list order whose start is still ahead of the target time takes
            // it, so a target already inside a window does not count. With windows 08:00–10:00 and
            // 18:00–22:00, 75600 is past both starts.
            if ((currentTime + delayTime) % secondsPerDay < startTime)
            {
                return days * secondsPerDay + Random.Range(startTime, endTime) - currentTime;
            }
        }

        // No window is left that day, so the next day's first window is used: 86400 + r − 72000.
        // For example, r = 30000 gives 44400.
        days++;

        var active2 = bugNotiValidTimes[0];
        startTime = active2.startTime.GetTotalSeconds();
        endTime = active2.endTime.GetTotalSeconds();
        return days * secondsPerDay + Random.Range(startTime, endTime) - currentTime;


    }

    [ContextMenu("Get Antibug Total Second")]
    public void GetTotalSeconds()
    {
        int delayTime = PowerUpManager.Instance.AntibugActivateTime();
    }

    NotificationData getARandomNotification()
    {
        // Random.Range on ints excludes its max, so any index of the array can be picked.
        return notificationDatas[Random.Range(0, notificationDatas.Length)];
    }

    NotificationData getARandomBugNotification()
    {
        return bugNotificationDatas[Random.Range(0, bugNotificationDatas.Length)];
    }

    private void OnApplicationQuit()
    {
        // On quit, the bug notification is set as well as the pause chain.
        InvokeBugNotify();
        BoosterAndEarningOfflineNotification(true);
    }

    private void OnApplicationPause(bool pause)
    {
        // Pausing schedules the chain. Resuming cancels the booster and quit-game notifications
        // but leaves the free-spin one in place.
        BoosterAndEarningOfflineNotification(pause);
    }

    public void BoosterAndEarningOfflineNotification(bool pause)
    {
        if (pause)
        {
            InvokeNotifyWhenPause();
        }
        else
        {
            NotificationManager.Cancel(MiracleRainNotificationId);
            NotificationManager.Cancel(AntiBugNotificationId);
            NotificationManager.Cancel(BeLikeBeeNotificationId);
            NotificationManager.Cancel(QuitGameNotificationId);
        }
    }

    private readonly List<DataNotificationBooster> _listNotificationBooster = new List<DataNotificationBooster>();

    /// <summary>
    /// One booster candidate: its id, delay in seconds and content.
    /// </summary>
    class DataNotificationBooster
    {
        public readonly int id;
        public readonly int timeDelay;
        public NotificationData notificationData;

        public DataNotificationBooster(int id, int timeDelay, NotificationData notificationData)
        {
            this.id = id;
            this.timeDelay = timeDelay;
            this.notificationData = notificationData;
        }
    }

    void InvokeNotifyWhenPause()
    {
        // The chain starts from the free-spin delay (0 when it was not sent), plus the config gap
        // between notifications.
        int delayTimeFreeSpin = InvokeFreeSpinNotify();
        delayTimeFreeSpin += GameConfigManager.Instance.TimeDistanceToInvokeNotify;
        _listNotificationBooster.Clear();
        InvokeBoosterNotify(PowerUpType.MiracleRain);
        InvokeBoosterNotify(PowerUpType.AntiBug);
        InvokeBoosterNotify(PowerUpType.BeLikeBee);

        // Keeps the smallest delay. On a tie, the earlier-added booster wins: MiracleRain, then
        // AntiBug, then BeLikeBee.
        DataNotificationBooster dataMin = null;
        foreach (DataNotificationBooster data in _listNotificationBooster)
        {
            if (dataMin == null)
            {
                dataMin = data;
            }
            else if (dataMin.timeDelay > data.timeDelay)
            {
                dataMin = data;
            }
        }

        if (dataMin != null)
        {
            delayTimeFreeSpin += dataMin.timeDelay;
            // A delay ending past 23:59:59 today stops the chain, so neither this booster nor the
            // quit-game notification is sent.
            if (IsBiggerLastValidTime(delayTimeFreeSpin))
            {
                return;
            }
            // Example: free spin 600, gap 300 and booster 1200 give 2100. At 10:00, inside a
            // 09:00–21:00 window, it stays 2100, and the quit-game delay becomes 2400.
            delayTimeFreeSpin = GetDelayTime(delayTimeFreeSpin, true);
            if (delayTimeFreeSpin != 0)
                Notify(dataMin.id, delayTimeFreeSpin, dataMin.notificationData);
        }

        // Builds on the value so far. That is the booster's adjusted delay when one qualified (0
        // if it was dropped); otherwise it is the free-spin delay plus one gap.
        delayTimeFreeSpin += GameConfigManager.Instance.TimeDistanceToInvokeNotify;

        if (IsBiggerLastValidTime(delayTimeFreeSpin))
        {
            return;
        }
        delayTimeFreeSpin = GetDelayTime(delayTimeFreeSpin, true);
        if (delayTimeFreeSpin != 0)
        {
            InvokeQuitGameNotify(delayTimeFreeSpin);
        }

    }

    bool IsBiggerLastValidTime(int delayTime)
    {
        TimePicker currentTimePicker = new TimePicker(System.DateTime.Now);
        TimePicker endTimePicker = new TimePicker();
        endTimePicker.Hour = 23;
        endTimePicker.Minute = 59;
        endTimePicker.Second = 59;
        int currentTime = currentTimePicker.GetTotalSeconds();
        // True when the delay runs past the end of today; for example, now 23:00 (82800) + 3600 =
        // 86400 > 86399.
        if (delayTime + currentTime > endTimePicker.GetTotalSeconds())
        {
            return true;
        }
        return false;
    }

    void InvokeBoosterNotify(PowerUpType boosterType)
    {
        int remainTime = 0;
        int delayTime = 0;
        int notificationId = 0;
        NotificationData notificationData = default;
        bool check = false;

        // Any other type leaves remainTime at 0 and returns below.
        switch (boosterType)
        {
            case PowerUpType.MiracleRain:
                remainTime = PowerUpManager.Instance.MiracleRainRemainerTime();
                delayTime = GameConfigManager.Instance.MiracleRainNotificationDelayTime;
                notificationId = MiracleRainNotificationId;
                notificationData = miracleRainNotificationData;
                // Random.Range(0, 100) yields 0–99, so a percent of 30 passes 30 times in 100, and
                // 100 or more always passes.
                check = Random.Range(0, 100) < GameConfigManager.Instance.MiracleRainNotificationPercent;
                break;
            case PowerUpType.AntiBug:
                remainTime = PowerUpManager.Instance.AntiBugRemainerTime();
                delayTime = GameConfigManager.Instance.AntiBugNotificationDelayTime;
                notificationId = AntiBugNotificationId;
                notificationData = antiBugNotificationData;
                check = Random.Range(0, 100) < GameConfigManager.Instance.AntiBugNotificationPercent;
                break;
            case PowerUpType.BeLikeBee:
                remainTime = PowerUpManager.Instance.BeLikeBeeRemainerTime();
                delayTime = GameConfigManager.Instance.BeLikeBeeNotificationDelayTime;
                notificationId = BeLikeBeeNotificationId;
                notificationData = beLikeBeeNotificationData;
                check = Random.Range(0, 100) < GameConfigManager.Instance.BeLikeBeeNotificationPercent;
                break;
        }
        // Skipped when the booster has no time left or when the roll failed.
        if (remainTime == 0 || !check)
        {
            return;
        }

        // The stored delay is the remaining time plus the configured delay after it.
        remainTime += delayTime;
        _listNotificationBooster.Add(new DataNotificationBooster(notificationId, remainTime, notificationData));
    }

    [ContextMenu("Fake FreeSpin Notify")]
    int InvokeFreeSpinNotify()
    {
        int delayTime = GameConfigManager.Instance.SpinReadyNotificationDelayTime;
        // Moved into the window before the roll and without the flag, so a late target goes to
        // tomorrow's window instead of 0.
        delayTime = GetDelayTime(delayTime);
        bool check = Random.Range(0, 100) < GameConfigManager.Instance.SpinReadyNotificationPercent;
        if (!check)
        {
            return 0;
        }
        // Cancels any earlier free-spin notification before queuing the new one.
        NotificationManager.Cancel(SpinReadyNotificationId);
        Notify(SpinReadyNotificationId, delayTime, spinReadyNotificationData);

        return delayTime;
    }

    int InvokeQuitGameNotify(int delayTime)
    {
        bool check = Random.Range(0, 100) < GameConfigManager.Instance.QuitGameNotificationPercent;
        if (!check)
        {
            return 0;
        }
        Notify(QuitGameNotificationId, delayTime, quitGameNotificationData);
        return delayTime;
    }

    public void InvokeBugNotify()
    {
        // Sent only when the bug tutorial check returns false.
        if (!TutorialManager.instance.CanActivate(TutorialType.BugTutorial, true))
        {
            CancelBugNotify();
            int delayTimeBug = GetBugDelayTime();
            Notify(BugNotificationId, delayTimeBug, getARandomBugNotification());

            // A fresh timer under the same key runs for the same delay as the notification, so the
            // board call lines up with the notification time.
            randomBugTimer = new Timer(RandomBugTimerKey, true);
            randomBugTimer.OnComplete += OnRandomBugNotification;
            System.TimeSpan time = new System.TimeSpan(0, 0, delayTimeBug);
            randomBugTimer.ScheduleTimer(time);
        }
    }

    void CancelBugNotify()
    {
        NotificationManager.Cancel(BugNotificationId);
        // Invalidates the current timer only if it is active; InvokeBugNotify then replaces it.
        if (randomBugTimer.isActive)
        {
            randomBugTimer.Invalidate();
        }
    }
}
