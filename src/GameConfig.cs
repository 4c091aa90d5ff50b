/*
 * Holds the game's tunable values as a ScriptableObject asset: numbers and rates for upgrade
 * balancing, the rate popup, ads, notifications, bugs on trees, spins, unlocks and boosters, and
 * the string key paired with many of them for Firebase Remote Config. GameConfigManager loads the
 * asset once through Load and wraps most fields in properties, some of which overwrite the values
 * at run time. The field initializers only seed a newly created asset. Once the asset exists, the
 * values saved in it are what Load returns, so editing an initializer does not change an existing
 * asset.
 */
using UnityEngine;

/// <summary>
/// CreateAssetMenu adds a GameConfig entry to the Editor's Create menu. An asset made there is
/// found by Load only when it is placed where PATH points.
/// </summary>
[CreateAssetMenu(menuName = "GameConfig", fileName = "GameConfig")]
public class GameConfig : ScriptableObject
{
    /// <summary>
    /// Resources.Load paths are relative to a folder named Resources and leave out the file
    /// extension, so the asset must sit at GameConfig/GameConfig.asset inside such a folder.
    /// </summary>
    private const string PATH = "GameConfig/GameConfig";
    static GameConfig instance;
    /// <summary>
    /// Resources.Load returns null when nothing of type GameConfig exists at PATH. There is no
    /// fallback to the initializers below, so every GameConfigManager property would then fail with
    /// a NullReferenceException.
    /// </summary>
    public static GameConfig Load()
    {
        return Resources.Load<GameConfig>(PATH);
    }


    #region Firebase Key
    /// <summary>
    /// Each string in this region is the name of a remote parameter, not its value; the value it
    /// pairs with lives in the Config region below, for example firebaseLevelAdsKey with level_Ads.
    /// </summary>
    [Header("Firebase Remote Key")]
    public string firebaseGameBalancingUpgradesPricesMultiplayerKey = "GameBalancingUpgradesPricesMultiplayer";
    public string firebaseGameBalancingUpgradesPricesMultiplayerForBoardKey = "GameBalancingUpgradesPricesMultiplayerForBoard";
    public string firebaseGameBalancingUpgradesTimeMultiplayerKey = "GameBalancingUpgradesTimeMultiplayer";
    public string firebaseLevelAdsKey = "LEVEL_ADS";
    public string firebaseLevelShowAdsKey = "LEVEL_SHOW_ADS";
    public string firebaseDayToSendNotificationKey = "NOTI_DAY";
    public string firebaseNoti_Valid_Time_Key = "NOTI_VALID_TIME";
    public string firebasePercentTreeHasBugKey = "PERCENT_TREE_HAS_BUG";
    public string firebaseBugTimerRemainingKey = "BUG_TIMER_REMAINING";
    public string firebaseTotalTapRemoveBugKey = "TOTAL_TAP_REMOVE_BUG";
    public string firebaseIncomeBugDescreaseKey = "INCOME_BUG_DESCREASE";
    public string firebaseBugNotiValidTimeKey = "BUG_NOTI_VALID_TIME";
    public string firebasePercentRandomBugIfNothingTreeHasBugKey = "PERCENT_RANDOM_BUG_IF_NOTHING_TREE_HAS_BUG";
    public string firebasePercentShowAdsAfterClaimRewardKey = "PERCENT_SHOW_ADS_AFTER_CLAIM_REWARD";
    /// <summary>
    /// Though named like a constant, this is an ordinary serialized instance field, so the asset
    /// can override it like the other keys.
    /// </summary>
    public string SET_COUNT_TIME_SHOW_INTERSTITIAL = "SET_COUNT_TIME_SHOW_INTERSTITIAL";
    [Space(10)] public string firebaseMiracleRainNotificationDelayTimeKey = "Miracle_Rain_Notification_Delay_Time";
    public string firebaseAntiBugNotificationDelayTimeKey = "Anti_Bug_Notification_Delay_Time";
    public string firebaseBeLikeBeeNotificationDelayTimeKey = "Be_Like_Bee_Notification_Delay_Time";
    public string firebaseSpinReadyNotificationDelayTimeKey = "Spin_Ready_Notification_Delay_Time";
    public string firebaseQuitGameNotificationDelayTimeKey = "Quit_Game_Notification_Delay_Time";
    public string firebaseMiracleRainNotificationPercentKey = "Miracle_Rain_Notification_Percent";
    public string firebaseAntiBugNotificationPercentKey = "Anti_Bug_Notification_Percent";
    public string firebaseBeLikeBeeNotificationPercentKey = "Be_Like_Bee_Notification_Percent";
    public string firebaseSpinReadyNotificationPercentKey = "Spin_Ready_Notification_Percent";
    public string firebaseQuitGameNotificationPercentKey = "Quit_Game_Notification_Percent";
    public string firebaseTimeDistanceInvokeNotifyKey = "Time_Distance_Invoke_Notify";
    #endregion Firebase Key

    #region Config
    [Space(10)]
    [Header("Set value")]
    public double GameBalancingUpgradesPricesMultiplayer = 1;
    /// <summary>
    /// 0.5f is a float literal widened to double; 0.5 is exactly representable in both types, so
    /// the stored default is exactly 0.5.
    /// </summary>
    public double GameBalancingUpgradesPricesMultiplayerForBoard = 0.5f;
    public double GameBalancingUpgradesTimeMultiplayer = 1;

    /// <summary>
    /// Unity draws decorator attributes in ascending order. The negative Space(-10) entries pull
    /// the following header up by 10 pixels, so the divider, title and two explanation lines read
    /// as one block above percentShowRatePopup.
    /// </summary>
    [Header("_____________________________________________________________________________________________________________________", order = 0)]
    [Header("POPUP RATE", order = 1)]
    [Space(-10, order = 2)]
    [Header("Show popup rate by : level % STEP_RATE = 0, ", order = 3)]
    [Space(-10, order = 4)]
    [Header("level > levelAllowShowPopupRate, random in percentShowRatePopup", order = 5)]
    [Space(10, order = 6)]
    [Range(0, 100)]
    public int percentShowRatePopup = 50;

    public int stepRate = 5;
    [Tooltip("Level game > level allow then show popup rate")]
    public int levelAllowShowPopupRate = 10;

    /// <summary>
    /// Unity does not serialize static fields, so these three key strings are fixed in code and
    /// never appear on the asset, unlike the instance key fields above.
    /// </summary>
    public static readonly string KeyStepRate = "KEY_STEP_RATE";
    public static readonly string KeyLevelAllowShowPopupRate = "KEY_LEVEL_ALLOW_SHOW_POPUP_RATE";
    public static readonly string KeyPercentShowPopupRate = "KEY_PERCENT_SHOW_POPUP_RATE";

    [Header("_____________________________________________________________________________________________________________________", order = 0)]
    [Header("ADS", order = 1)]
    [Space(-10, order = 2)]
    [Space(10, order = 3)]
    [Range(0, 100)]
    public int percentShowAdsLevelUp = 50;
    [Range(0, 100)]
    [Header("Phan tram hien thi ads khi click vao button claim spin reward")]
    public int percentShowAdsAfterClaimReward = 100;
    [Header("Chi show ads khi level lon hon level_Ads")]
    public int level_Ads = 4;
    public int level_Show_Ads = 5;


    [Header("_____________________________________________________________________________________________________________________", order = 0)]
    [Header("NOTIFICATION", order = 1)]
    [Space(-10, order = 2)]
    [Space(10, order = 3)]
    public int dayToSendNotification = 2;
    /// <summary>
    /// A start and an end time of day joined by a hyphen, each written as hours:minutes:seconds. It
    /// is stored and returned as plain text with no format check here.
    /// </summary>
    public string noti_Valid_Time = "11:00:00-23:00:00";


    [Header("_____________________________________________________________________________________________________________________", order = 0)]
    [Header("BUG ON TREE", order = 1)]
    [Space(-10, order = 2)]
    [Space(10, order = 3)]
    [Range(0, 100)]
    public int percentTreeHasBug = 30;
    public int bugTimerRemaining = 300;
    public int totalTapRemoveBug = 10;
    [Header("Thoi gian delay anim bug died khi dung antibug booster")]
    public float timeToDiedBugByAntibug = 1f;
    [Range(0, 100)]
    public int incomeDescrease = 40;
    [Range(0, 100)]
    public int percentRandomBugIfNothingTreeHasBug = 30;
    [Header("Them dau , neu co nhieu khoang thoi gian vi du 08:00:00-09:00:00,10:00:00-11:00:00")]
    public string bugNotiValidTime = "";

    [Header("Special Tree Config")]
    public float incomeIcreaseForSpecialTree = 1.5f;

    [Header("Spin")]
    public int timeToSpinReload = 20;
    [Header("Tang % ti le quay ra cay dac biet")]
    [Range(0, 100)]
    public int percentSpecialTreeFake = 60;

    #region Static Url
    /// <summary>
    /// The manager exposes these link and email values through read-only properties, so they can
    /// only be changed on the asset.
    /// </summary>
    [Header("Term Of Service")]
    public string termOfServiceUrl = "https://docs.example/terms-of-service";
    public string privacyPolicyUrl = "https://privacy.example/";

    [Space]
    [Header("Email")]
    public string emailFeedback = "feedback@studio.example";
    public string emailSubject = "Feedback";
    public string emailContent = "Feedback : ";
    public string followFacebook = "https://www.facebook.com/000000000000000";

    #endregion Static Url

    [Space]
    [Header("Level up")]
    public int levelStartShowButtonRewardTree = 5;

    [Space]
    [Header("Set time delay show Interstitial")]
    public int delayTimeForShowInterstitial = 120;

    [Space]
    [Header("Time offline earning (Unit : minute)")]
    public float timeOfflineEarning = 30;

    [Header("Booster Notification")]
    [Header("_____________________________________________________________________________________________________________________", order = 0)]
    public int miracleRainNotificationDelayTime = 2 * 60 * 60;
    /// <summary>
    /// Range stops at the Inspector; the manager's setters for these notification percents store
    /// any int.
    /// </summary>
    [Range(0, 100)] public int miracleRainNotificationPercent = 100;
    [Space(10)] public int antiBugNotificationDelayTime = 2 * 60 * 60;
    [Range(0, 100)] public int antiBugNotificationPercent = 100;
    [Space(10)] public int beLikeBeeNotificationDelayTime = 2 * 60 * 60;
    [Range(0, 100)] public int beLikeBeeNotificationPercent = 100;
    [Space(10)] public int spinReadyNotificationDelayTime = 2 * 60 * 60;
    [Range(0, 100)] public int spinReadyNotificationPercent = 100;
    [Space(10)] public int quitGameNotificationDelayTime = 1 * 60 * 60;
    [Range(0, 100)] public int quitGameNotificationPercent = 100;
    /// <summary>
    /// The largest Space in this group, 20 pixels, sets timeDistanceToInvokeNotify apart from the
    /// booster pairs above it.
    /// </summary>
    [Space(20)] public int timeDistanceToInvokeNotify = 2 * 60 * 60;

    [Header("_____________________________________________________________________________________________________________________", order = 0)]
    public bool unlockTreeWithVideo = true;
    [Header("Cu cach bao nhieu cay thi tang video unlock tree len 1 lan")]
    public int treeUnlockVideoFactor = 3;

    [Header("_____________________________________________________________________________________________________________________", order = 0)]
    public bool unlockBoardWithVideo = true;
    [Header("Hang so can bang video")]
    public int boardEquilibriumConstant = 4;
    [Header("Khi so video can xem bang boardVideoConstant thi khong tinh theo cong thuc, khi do so video = boardVideoConstant")]
    public int boardVideoConstant = 8;

    [Header("__________________________________________________________________")]
    [Header("X2 Booster Config")]
    public int x2BoosterStartDelay = 120;
    public int x2BoosterTimeRestart = 20;
    public int x2BoosterNewTimeRestart = 20;

    #endregion Config
}
