/// <summary>
/// Constant key strings; several are composite-format templates whose {0} and {1} placeholders are
/// filled in by callers with values such as names, sizes or indexes.
/// </summary>
public class FirebaseEventName
{
   public const string UNLOCK_LEVEL_KEY = "UNLOCK_LEVEL_{0}";
   /// <summary>
   /// Takes two placeholders; formatting with 2 and 5 gives NORMAL_PLANT_S2_5.
   /// </summary>
   public const string PLANT_KEY = "NORMAL_PLANT_S{0}_{1}";
   public const string SPECIAL_PLANT_KEY = "SPECIAL_PLANT_{0}"; // 0: name
   public const string BOOSTER_RAIN_KEY = "BOOSTER_RAIN";
   public const string BOOSTER_ANTI_KEY = "BOOSTER_ANTI";
   public const string BOOSTER_BE_LIKE_BEE_KEY = "BOOSTER_BE_LIKE_BEE";
   public const string WATCH_VIDEO_RELOAD_BOOSTER_KEY = "WATCH_VIDEO_RELOAD_BOOSTER";
   public const string WATCH_VIDEO_FOR_SPIN_KEY = "WATCH_VIDEO_FOR_SPIN";
   public const string BUY_REMOVE_ADS_KEY = "BUY_REMOVE_ADS";
   public const string WATCH_VIDEO_FOR_X3_AWAY_KEY = "WATCH_VIDEO_FOR_X3_AWAY";
   public const string WATCH_VIDEO_FOR_X3_LEVEL_UP_KEY = "WATCH_VIDEO_FOR_X3_LEVEL_UP";
   /// <summary>
   /// Formatting with a grid size of 4 gives OPEN_BOARD_4.
   /// </summary>
   public const string OPEN_BOARD_KEY = "OPEN_BOARD_{0}"; // 0: grid size
   public const string SPIN_ITEM_NAME_KEY = "SPIN_ITEM_NAME_{0}"; // 0: spin item name
   /// <summary>
   /// Formatting with day index 3 gives DAILY_REWARD_DAY_3.
   /// </summary>
   public const string DAILY_REWARD_DAY_INDEX = "DAILY_REWARD_DAY_{0}"; // 0: day index
   public const string DAILY_REWARD_WATCH_X2 = "DAILY_REWARD_WATCH_X2";
   public const string WATCH_VIDEO_REWARD_TREE_SPECIAL_LEVEL_UP = "WATCH_VIDEO_REWARD_TREE_SPECIAL_LEVEL_UP";
   public const string UPDATE_BOOSTER_KEY = "UPDATE_BOOSTER_{0}"; // 0 booster name
   /// <summary>
   /// Formatting with RAIN and 3 gives UPDATE_BOOSTER_RAIN_3, which begins with the same text that
   /// UPDATE_BOOSTER_KEY gives for RAIN.
   /// </summary>
   public const string UPDATE_BOOSTERS_KEY = "UPDATE_BOOSTER_{0}_{1}"; // update booster 0, to level 1
   public const string WATCH_VIDEO_ACCELERATE = "WATCH_VIDEO_ACCELERATE";
   public const string TAP_BUG = "TAP_BUG";
   public const string TAP_BIRD = "TAP_BIRD";
   /// <summary>
   /// Formatting with 3 gives BIRD_WATCH_VIDEO_X3.
   /// </summary>
   public const string BIRD_WATCH_VIDEO_Xn = "BIRD_WATCH_VIDEO_X{0}"; //0: 2,3,4,Xn
   public const string BIRD_IS_SHOW = "BIRD_IS_SHOW";
   public const string WATCH_VIDEO_GROWN = "WATCH_VIDEO_GROWN";
   public const string WATCH_VIDEO_OPEN_BOARD = "WATCH_VIDEO_OPEN_BOARD";
   public const string WATCH_VIDEO_OPEN_TREE = "WATCH_VIDEO_OPEN_TREE";
   public const string WATCH_VIDEO_X2_BOOSTER = "WATCH_VIDEO_X2_BOOSTER";
}
