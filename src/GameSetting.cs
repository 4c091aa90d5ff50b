/*
 * Stores player settings and progress as static wrappers over PlayerPrefs, alongside process-wide
 * flags that live only in memory. Each property reads or writes its key directly and supplies a
 * fixed default for a key that has never been written. The public key constants let other code
 * address the same entries. The coin balance is saved as an invariant-culture string, because
 * PlayerPrefs has no double type.
 */
using System.Globalization;
using UnityEngine;

public class GameSetting
{
    public const string Running_First_Time_Key = "Running_First_Time_Key";

    public const string SoundKey = "SoundEnable";
    public const string MusicKey = "MusicEnable";
    public const string VibrationKey = "VibrationEnable";
    public const string ThemeModeKey = "ThemeModeKey";
    public const string CurrentThemeKey = "CurrentThemeKey";
    public const string TermOfServiceShowKey = "TermOfServiceShowKey";

    public const string OLD_Board_Save_Path = "/BoardData.json";
    public const string OLD_Tree_Save_Path = "/TreeData.json";
    public const string OLD_PowerUp_Save_Path = "/PowerUpData.json";

    public const string Board_Save_Path = "KEY_BoardData";
    public const string Tree_Save_Path = "KEY_TreeData";
    public const string PowerUp_Save_Path = "KEY_PowerUpData";
    public const string BoxTree_Save_Path = "KEY_BoxTreeData";

    public const string Tree_Unlock_Video_Count_Key = "Tree_Unlock_Video_Count";
    public const string Last_Tree_Unlocked_Index_Key = "Last_Tree_Unlocked_Index";
    public const string Board_Unlock_Video_Count_Key = "Board_Unlock_Video_Count";
    public const string Last_Board_Unlocked_Index_Key = "Last_Board_Unlocked_Index";

    public const string Tutorial_Done_Key = "Tutorial_Done_Key";

    public const float TabAnimOpenAndClose = 0.5f;

    /// <summary>
    /// Each read goes to PlayerPrefs. GameController reads these four values once in Awake and
    /// keeps copies.
    /// </summary>
    public static int TreeUnlockVideoCount
    {
        get => PlayerPrefs.GetInt(Tree_Unlock_Video_Count_Key, 0);
        set => PlayerPrefs.SetInt(Tree_Unlock_Video_Count_Key, value);
    }

    public static int LastTreeUnlockedIndex
    {
        // Defaults to 1, not 0, when nothing has been saved yet; LastBoardUnlockedIndex does the
        // same.
        get => PlayerPrefs.GetInt(Last_Tree_Unlocked_Index_Key, 1);
        set => PlayerPrefs.SetInt(Last_Tree_Unlocked_Index_Key, value);
    }

    public static int BoardUnlockVideoCount
    {
        get => PlayerPrefs.GetInt(Board_Unlock_Video_Count_Key, 0);
        set => PlayerPrefs.SetInt(Board_Unlock_Video_Count_Key, value);
    }

    public static int LastBoardUnlockedIndex
    {
        get => PlayerPrefs.GetInt(Last_Board_Unlocked_Index_Key, 1);
        set => PlayerPrefs.SetInt(Last_Board_Unlocked_Index_Key, value);
    }

    #region My Game
    /// <summary>
    /// These statics start at their initializers each time the app starts and are never saved. Any
    /// code can change them, and the change is seen everywhere in the process.
    /// </summary>
    public static double boosterProduction = 1;
    public static bool antiBugActive = false;
    public static bool miracleRainActive = false;
    public static bool beLikeBeeActive = false;
    public static bool isbannerShowed = false;

    #region Special Tree
    private const string Key_Money = "Key_Money";

    private const string FakeSpecialTreeKey = "FakeSpecialTree";
    #endregion Special Tree

    /// <summary>
    /// for test
    /// </summary>
    public static bool FakeTimePlantZero = false;
    public static double currentLevelUpBonus = 0;
    /// <summary>
    /// Unlike the static flags around it, this value persists, and it defaults to true when the key
    /// has never been saved.
    /// </summary>
    public static bool FakeSpecialTree
    {
        get => PlayerPrefsX.GetBool(FakeSpecialTreeKey, true);
        set => PlayerPrefsX.SetBool(FakeSpecialTreeKey, value);
    }

    public static bool WaittingToShowGrowPopup = false;

    /// <summary>
    /// Ngan cac thao tac ma co tranh lam sai logic -> phat sinh bug
    /// </summary>
    public static bool IsAllowClickButton = true;
    #endregion My Game

    public static double GetCoin()
    {
        double coin = 0;
        // The balance is stored as a string because PlayerPrefs has no double type. It is written
        // in the invariant culture, so a change of device culture does not misread it; a balance
        // saved earlier in the device's own culture still reads in that culture.
        string money = PlayerPrefs.GetString(Key_Money, "0");
        // The invariant parse reads "1234.5" directly. "1234,5" fails there, because
        // NumberStyles.Float allows no group separators, and the culture-specific second parse
        // then reads it as 1234.5 on a device whose culture uses a comma as the decimal mark.
        if (double.TryParse(money, NumberStyles.Float, CultureInfo.InvariantCulture, out coin) || double.TryParse(money, out coin))
        {
            return coin;
        }
        else
        {
            // Both parses failed. The balance reads as 0, but the stored string is left as it is
            // until the next SetCoin overwrites it.
            Debug.LogError("Can't get coin???");
            return 0;
        }
    }

    public static void SetCoin(double coin)
    {
        // Invariant formatting always uses '.' as the decimal mark and writes very large values in
        // exponent form, such as 1E+20. NumberStyles.Float in GetCoin allows exponents, so that
        // form parses back.
        PlayerPrefs.SetString(Key_Money, coin.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// These four flags default to true for a new install.
    /// </summary>
    public static bool SoundEnable
    {
        get => PlayerPrefsX.GetBool(SoundKey, true);
        set => PlayerPrefsX.SetBool(SoundKey, value);
    }

    public static bool TermOfServiceShow
    {
        get => PlayerPrefsX.GetBool(TermOfServiceShowKey, true);
        set => PlayerPrefsX.SetBool(TermOfServiceShowKey, value);
    }

    public static bool MusicEnable
    {
        get => PlayerPrefsX.GetBool(MusicKey, true);
        set => PlayerPrefsX.SetBool(MusicKey, value);
    }

    public static bool VibrationsEnable
    {
        get => PlayerPrefsX.GetBool(VibrationKey, true);
        set => PlayerPrefsX.SetBool(VibrationKey, value);
    }

    /// <summary>
    /// Stored as a plain int with default 0; any int is accepted.
    /// </summary>
    public static int ThemeModeSetting
    {
        get => PlayerPrefs.GetInt(ThemeModeKey, 0);
        set => PlayerPrefs.SetInt(ThemeModeKey, value);
    }

    public static int CurrentTheme
    {
        get => PlayerPrefs.GetInt(CurrentThemeKey, 0);
        set => PlayerPrefs.SetInt(CurrentThemeKey, value);
    }

}
