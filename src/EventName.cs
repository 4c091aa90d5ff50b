/// <summary>
/// Holds string keys whose values each spell out their own constant name exactly, grouped by
/// region. Being const, the values are copied into calling code at compile time, so changing one
/// means rebuilding every caller.
/// </summary>
public class EventName
{
    public const string On_Coin_Changed = "On_Coin_Changed";
    public const string On_Level_Changed = "On_Level_Changed";
    public const string On_Start_Plant_Waitting = "On_Start_Plant_Waitting";
    public const string On_Stop_Plant_Waitting = "On_Stop_Plant_Waitting";
    public const string On_Upgrade_Tree = "On_Upgrade_Tree";
    public const string On_Invoke_Bug = "On_Invoke_Bug";
    public const string On_Watch_Video_Completed_From_TreeView = "On_Watch_Video_Completed_From_TreeView";
    public const string On_Collected_Card = "On_Collected_Card";

    public const string On_Start_Move_Tree = "On_Start_Move_Tree";
    public const string On_Stop_Move_Tree = "On_Stop_Move_Tree";

    #region ADMOB
    /// <summary>
    /// The only key in upper case. Ordinary C# string comparison is case sensitive, so a lookup
    /// must match this spelling exactly.
    /// </summary>
    public const string ON_SCENE_START = "ON_SCENE_START";
    public const string On_Admob_Show = "On_Admob_Show";
    public const string On_Admob_Hide = "On_Admob_Hide";
    #endregion

    #region THEME
    public const string Theme_Changed = "Theme_Changed";
    public const string On_Button_Show = "On_Button_Show";
    public const string On_Stop_Plant_Tree_Particle = "On_Stop_Plant_Tree_Particle";
    #endregion

    #region Booster
    /// <summary>
    /// Activate and Deactivate, like Used and Ready below, are separate strings, so each key names
    /// one distinct state.
    /// </summary>
    public const string Booster_Activate = "Booster_Activate";
    public const string Booster_Deactivate = "Booster_Deactivate";
    public const string Booster_Remaining_Used = "Booster_Remaining_Used";
    public const string Booster_Remaining_Ready = "Booster_Remaining_Ready";
    #endregion

    #region Iap
    public const string Remove_Ads_Done = "Remove_Ads_Done";
    #endregion

    public const string Box_Tree = "Box_Tree";
}
