/*
 * Provides one scene-persistent access point to the GameConfig asset and the bird-fly config.
 * Awake stores the component in a static field, loads both assets and keeps its GameObject alive
 * across scene loads. Nearly every other member is a thin property over the loaded GameConfig:
 * getters return its fields, and setters write into that same asset object, so a value changed
 * through one property is what every later reader sees. Some percent setters clamp to 0–100, while
 * the rest store whatever they receive. ApplyDataFromRemoteConfig parses a JSON string and copies
 * bird-fly timing values onto the loaded bird-fly config.
 */
using UnityEngine;
using System.Linq;

public class GameConfigManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no check for an earlier value. If a second GameConfigManager wakes,
    /// Instance points to whichever woke last.
    /// </summary>
    private static GameConfigManager instance;
    /// <summary>
    /// Public, so it shows in the Inspector, but Load in Awake replaces whatever was assigned there
    /// with the Resources copy.
    /// </summary>
    public GameConfig gameconfig;
    /// <summary>
    /// Config bird fly gift
    /// </summary>
    [HideInInspector] public BirdFlyGameConfig birdFlyGameConfig;
    /// <summary>
    /// instance is assigned before Load runs, so Instance and its properties work as soon as this
    /// Awake returns. A script that reads Instance before this Awake has run gets null.
    /// </summary>
    private void Awake()
    {
        instance = this;
        instance.Load();
        DontDestroyOnLoad(gameObject);
    }
    public static GameConfigManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// If no GameConfig asset is found, gameconfig becomes null and every property below throws
    /// when it is read.
    /// </summary>
    private void Load()
    {
        gameconfig = GameConfig.Load();
        birdFlyGameConfig = BirdFlyGameConfig.Load();
    }

    /// <summary>
    /// Every key property is read-only, so a key string can only be changed on the asset.
    /// </summary>
    public string FirebaseGameBalancingUpgradesPricesMultiplayerKey { get { return gameconfig.firebaseGameBalancingUpgradesPricesMultiplayerKey; } }
    public string FirebaseGameBalancingUpgradesTimeMultiplayerKey { get { return gameconfig.firebaseGameBalancingUpgradesTimeMultiplayerKey; } }
    public string FirebaseLevelAdsKey { get { return gameconfig.firebaseLevelAdsKey; } }
    public string FirebaseLevelShowAdsKey { get { return gameconfig.firebaseLevelShowAdsKey; } }
    public string FirebaseDayToSendNotificationKey { get { return gameconfig.firebaseDayToSendNotificationKey; } }
    public string FirebaseNotiValidTimeKey { get { return gameconfig.firebaseNoti_Valid_Time_Key; } }
    public string FirebasePercentTreeHasBugKey { get { return gameconfig.firebasePercentTreeHasBugKey; } }
    public string FirebaseBugTimerRemainingKey { get { return gameconfig.firebaseBugTimerRemainingKey; } }
    public string FirebaseTotalTapRemoveBugKey { get { return gameconfig.firebaseTotalTapRemoveBugKey; } }
    public string FirebaseIncomeBugDescreaseKey { get { return gameconfig.firebaseIncomeBugDescreaseKey; } }
    public string FirebaseBugNotiValidTimeKey { get { return gameconfig.firebaseBugNotiValidTimeKey; } }
    public string FirebasePercentRandomBugIfNothingTreeHasBugKey { get { return gameconfig.firebasePercentRandomBugIfNothingTreeHasBugKey; } }
    public string FirebasePercentShowAdsAfterClaimRewardKey { get { return gameconfig.firebasePercentShowAdsAfterClaimRewardKey; } }
    public string SET_COUNT_TIME_SHOW_INTERSTITIAL { get { return gameconfig.SET_COUNT_TIME_SHOW_INTERSTITIAL; } }
    public string FirebaseMiracleRainNotificationDelayTimeKey { get { return gameconfig.firebaseMiracleRainNotificationDelayTimeKey; } }
    public string FirebaseAntiBugNotificationDelayTimeKey { get { return gameconfig.firebaseAntiBugNotificationDelayTimeKey; } }
    public string FirebaseBeLikeBeeNotificationDelayTimeKey { get { return gameconfig.firebaseBeLikeBeeNotificationDelayTimeKey; } }
    public string FirebaseSpinReadyNotificationDelayTimeKey { get { return gameconfig.firebaseSpinReadyNotificationDelayTimeKey; } }
    public string FirebaseQuitGameNotificationDelayTimeKey { get { return gameconfig.firebaseQuitGameNotificationDelayTimeKey; } }
    public string FirebaseMiracleRainNotificationPercentKey { get { return gameconfig.firebaseMiracleRainNotificationPercentKey; } }
    public string FirebaseAntiBugNotificationPercentKey { get { return gameconfig.firebaseAntiBugNotificationPercentKey; } }
    public string FirebaseBeLikeBeeNotificationPercentKey { get { return gameconfig.firebaseBeLikeBeeNotificationPercentKey; } }
    public string FirebaseSpinReadyNotificationPercentKey { get { return gameconfig.firebaseSpinReadyNotificationPercentKey; } }
    public string FirebaseQuitGameNotificationPercentKey { get { return gameconfig.firebaseQuitGameNotificationPercentKey; } }
    public string FirebaseTimeDistanceInvokeNotifyKey { get { return gameconfig.firebaseTimeDistanceInvokeNotifyKey; } }

    #region Level Up Show Ads Config

    /// <summary>
    /// Setters write into the loaded ScriptableObject. In Editor Play mode, changes to an asset
    /// loaded this way stay in that asset after play stops, so values set at run time can end up
    /// saved in the project.
    /// </summary>
    public double GameBalancingUpgradesPricesMultiplayer
    {
        get { return gameconfig.GameBalancingUpgradesPricesMultiplayer; }
        set { gameconfig.GameBalancingUpgradesPricesMultiplayer = value; }
    }

    public double GameBalancingUpgradesTimeMultiplayer
    {
        get { return gameconfig.GameBalancingUpgradesTimeMultiplayer; }
        set { gameconfig.GameBalancingUpgradesTimeMultiplayer = value; }
    }
    #endregion Level Up Show Ads Config

    #region Popup Rate Config
    public int PercentShowRatePopup
    {
        get { return gameconfig.percentShowRatePopup; }
        // Clamped before storing: 150 is stored as 100, and -20 is stored as 0.
        set { gameconfig.percentShowRatePopup = Mathf.Clamp(value, 0, 100); }
    }

    public int StepRateShowRatePopup
    {
        get { return gameconfig.stepRate; }
        // Not range-checked, so zero or negative steps are stored as given.
        set { gameconfig.stepRate = value; }
    }

    public int LevelAllowShowPopupRate
    {
        get { return gameconfig.levelAllowShowPopupRate; }
        set { gameconfig.levelAllowShowPopupRate = value; }
    }

    #endregion Popup Rate Config

    #region Ads Config
    public int PercentShowAdsLevelUp
    {
        get { return gameconfig.percentShowAdsLevelUp; }
        set { gameconfig.percentShowAdsLevelUp = Mathf.Clamp(value, 0, 100); }
    }

    /// <summary>
    /// Reads and writes the same asset field as PercentShowAdsAfterClaimReward further down. Only
    /// this setter clamps, so an input of 120 is stored as 100 here but as 120 there.
    /// </summary>
    public int PercentShowAdsAfterSpin
    {
        get { return gameconfig.percentShowAdsAfterClaimReward; }
        set { gameconfig.percentShowAdsAfterClaimReward = Mathf.Clamp(value, 0, 100); }
    }

    public int LevelAds
    {
        get { return gameconfig.level_Ads; }
        set { gameconfig.level_Ads = value; }
    }
    public int LevelShowAds
    {
        get { return gameconfig.level_Show_Ads; }
        set { gameconfig.level_Show_Ads = value; }
    }
    #endregion Ads Config

    #region Notification Config
    public int DayToSendNotification
    {
        get { return gameconfig.dayToSendNotification; }
        set { gameconfig.dayToSendNotification = value; }
    }
    /// <summary>
    /// Stored verbatim; nothing here checks the start-end time pattern.
    /// </summary>
    public string NotiValidTime
    {
        get { return gameconfig.noti_Valid_Time; }
        set { gameconfig.noti_Valid_Time = value; }
    }
    #endregion NotificatioConfig

    #region Bug on Tree Config
    /// <summary>
    /// Clamped like the other percent setters that use Mathf.Clamp.
    /// </summary>
    public int PercentTreeHasBug
    {
        get { return gameconfig.percentTreeHasBug; }
        set { gameconfig.percentTreeHasBug = Mathf.Clamp(value, 0, 100); }
    }
    public int BugTimerRemaining
    {
        get { return gameconfig.bugTimerRemaining; }
        set { gameconfig.bugTimerRemaining = value; }
    }
    public int TotalTapRemoveBug
    {
        get { return gameconfig.totalTapRemoveBug; }
        set { gameconfig.totalTapRemoveBug = value; }
    }
    /// <summary>
    /// Clamped to 0–100 even though the name carries no "percent"; the asset field has the same
    /// Range.
    /// </summary>
    public int IncomeBugDescrease
    {
        get { return gameconfig.incomeDescrease; }
        set { gameconfig.incomeDescrease = Mathf.Clamp(value, 0, 100); }
    }
    public string BugNotiValidTime
    {
        get { return gameconfig.bugNotiValidTime; }
        set { gameconfig.bugNotiValidTime = value; }
    }
    /// <summary>
    /// Not clamped, unlike PercentTreeHasBug, even though the asset field carries Range(0, 100).
    /// </summary>
    public int PercentRandomBugIfNothingTreeHasBug
    {
        get { return gameconfig.percentRandomBugIfNothingTreeHasBug; }
        set { gameconfig.percentRandomBugIfNothingTreeHasBug = value; }
    }
    /// <summary>
    /// Not clamped; see PercentShowAdsAfterSpin, which writes the same field with a clamp.
    /// </summary>
    public int PercentShowAdsAfterClaimReward
    {
        get { return gameconfig.percentShowAdsAfterClaimReward; }
        set { gameconfig.percentShowAdsAfterClaimReward = value; }
    }
    /// <summary>
    /// This property and TimeToDiedBugByAntibug have no setter, so only the asset defines them.
    /// </summary>
    public float IncomeIncreaseForSpecialTree
    {
        get { return gameconfig.incomeIcreaseForSpecialTree; }
    }
    public float TimeToDiedBugByAntibug
    {
        get { return gameconfig.timeToDiedBugByAntibug; }
    }
    #endregion Bug on Tree Config

    public int TimeToSpinReload => gameconfig.timeToSpinReload;

    #region Static Url
    public string TermOfServiceUrl => gameconfig.termOfServiceUrl;
    public string PrivacyPolicyUrl => gameconfig.privacyPolicyUrl;
    public string EmailFeedback => gameconfig.emailFeedback;
    public string EmailSubject => gameconfig.emailSubject;
    public string EmailContent => gameconfig.emailContent;
    public string FollowFacebook => gameconfig.followFacebook;
    public int LevelStartShowButtonRewardTree => gameconfig.levelStartShowButtonRewardTree;
    public int PercentSpecialTreeFake => gameconfig.percentSpecialTreeFake;
    /// <summary>
    /// Unlike the read-only expression-bodied properties just above, this property and
    /// TimeOfflineEarning can be overwritten at run time.
    /// </summary>
    public int DelayTimeForShowInterstitial
    {
        get => gameconfig.delayTimeForShowInterstitial;
        set => gameconfig.delayTimeForShowInterstitial = value;
    }
    public float TimeOfflineEarning
    {
        get => gameconfig.timeOfflineEarning;
        set => gameconfig.timeOfflineEarning = value;
    }
    #endregion Static Url

    #region Booster Notification
    /// <summary>
    /// The delay setters in this region store any int, including zero or negative values.
    /// </summary>
    public int MiracleRainNotificationDelayTime
    {
        get => gameconfig.miracleRainNotificationDelayTime;
        set => gameconfig.miracleRainNotificationDelayTime = value;
    }
    public int AntiBugNotificationDelayTime
    {
        get => gameconfig.antiBugNotificationDelayTime;
        set => gameconfig.antiBugNotificationDelayTime = value;
    }
    public int BeLikeBeeNotificationDelayTime
    {
        get => gameconfig.beLikeBeeNotificationDelayTime;
        set => gameconfig.beLikeBeeNotificationDelayTime = value;
    }
    public int SpinReadyNotificationDelayTime
    {
        get => gameconfig.spinReadyNotificationDelayTime;
        set => gameconfig.spinReadyNotificationDelayTime = value;
    }
    public int QuitGameNotificationDelayTime
    {
        get => gameconfig.quitGameNotificationDelayTime;
        set => gameconfig.quitGameNotificationDelayTime = value;
    }
    /// <summary>
    /// The notification percent setters do not clamp, so values above 100 or below 0 are stored
    /// unchanged.
    /// </summary>
    public int MiracleRainNotificationPercent
    {
        get => gameconfig.miracleRainNotificationPercent;
        set => gameconfig.miracleRainNotificationPercent = value;
    }
    public int AntiBugNotificationPercent
    {
        get => gameconfig.antiBugNotificationPercent;
        set => gameconfig.antiBugNotificationPercent = value;
    }
    public int BeLikeBeeNotificationPercent
    {
        get => gameconfig.beLikeBeeNotificationPercent;
        set => gameconfig.beLikeBeeNotificationPercent = value;
    }
    public int SpinReadyNotificationPercent
    {
        get => gameconfig.spinReadyNotificationPercent;
        set => gameconfig.spinReadyNotificationPercent = value;
    }
    public int QuitGameNotificationPercent
    {
        get => gameconfig.quitGameNotificationPercent;
        set => gameconfig.quitGameNotificationPercent = value;
    }
    public int TimeDistanceToInvokeNotify
    {
        get => gameconfig.timeDistanceToInvokeNotify;
        set => gameconfig.timeDistanceToInvokeNotify = value;
    }

    #endregion Booster Notification

    /// <summary>
    /// Update bird fly gift config from remote config
    /// </summary>
    /// <param name="remoteString"></param>
    public void ApplyDataFromRemoteConfig(string remoteString)
    {
        // JsonUtility.FromJson builds a new BirdFlyPersistentData and fills only the fields
        // present in the JSON. Absent fields keep the defaults of a fresh object, and the copy
        // below then writes those defaults over the current config. Malformed JSON makes FromJson
        // throw, so nothing is copied.
        BirdFlyGameConfig.BirdFlyPersistentData birdFlyPersistentData = JsonUtility.FromJson<BirdFlyGameConfig.BirdFlyPersistentData>(remoteString);

        // When parsing yields null, the bird-fly config keeps its current values.
        if (birdFlyPersistentData != null)
        {
            // Exactly four fields are copied. birdXnValue is not, so it keeps its existing value
            // even though the log line prints it.
            birdFlyGameConfig.birdNewTimeRestart = birdFlyPersistentData.birdNewTimeRestart;
            birdFlyGameConfig.birdStartDelay = birdFlyPersistentData.birdStartDelay;
            birdFlyGameConfig.birdTimeRestart = birdFlyPersistentData.birdTimeRestart;
            birdFlyGameConfig.birdTotalSpeed = birdFlyPersistentData.birdTotalSpeed;
            // Uses LogError, so the applied values appear as an error entry in the Unity console.
            Debug.LogError($"birdNewTimeRestart {birdFlyGameConfig.birdNewTimeRestart} birdStartDelay {birdFlyGameConfig.birdStartDelay} birdTimeRestart {birdFlyGameConfig.birdTimeRestart} birdTotalSpeed {birdFlyGameConfig.birdTotalSpeed} birdXnValue {birdFlyGameConfig.birdXnValue}");
        }
    }
}
