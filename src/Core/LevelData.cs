/*
 * Keeps the level state in an asset singleton. Instance loads the asset from Resources on first
 * use and restores the saved level and oxygen. AddOxigen spends oxygen across as many levels as it
 * covers. Every level change goes through UpgradeToLevel, which replaces the Level object, saves
 * it and dispatches. Level holds one level's index, requirement and progress.
 */
using UnityEngine;

/// <summary>
/// The player's level and the oxygen gathered towards the next one, kept in PlayerPrefs. Level n
/// needs firstLevelOxigen * oxigenGrowth^(n-1) oxygen; the rest carries over. Each level reached
/// dispatches On_Level_Changed with the new index. A level reached after the tutorial pays
/// levelUpBonusSeconds of the board's income.
/// </summary>
[CreateAssetMenu(fileName = "LevelData", menuName = "Data/LevelData")]
public class LevelData : ScriptableObject
{
    private const string Level_Key = "Level_Index_Key";
    private const string Oxigen_Key = "Level_Oxigen_Key";

    [SerializeField] private double firstLevelOxigen = 50;
    [SerializeField] private double oxigenGrowth = 1.5;
    [SerializeField] private double levelUpBonusSeconds = 300;

    private static LevelData instance;
    private Level currentLevel;

    public static LevelData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<LevelData>("LevelData");
                instance.Load();
            }
            return instance;
        }
    }

    public Level CurrentLevel
    {
        get { return currentLevel; }
    }

    private void Load()
    {
        // With nothing saved, the index defaults to 1, which requires firstLevelOxigen (50 at the
        // default settings).
        currentLevel = new Level(PlayerPrefs.GetInt(Level_Key, 1), OxigenRequire(PlayerPrefs.GetInt(Level_Key, 1)));
        double oxigen;
        // PlayerPrefs has no double type, so oxygen is stored as an invariant-culture string. If
        // parsing fails, TryParse leaves oxigen at 0.
        double.TryParse(PlayerPrefs.GetString(Oxigen_Key, "0"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out oxigen);
        currentLevel.Oxigen = oxigen;
    }

    public double LevelUpBonus
    {
        // For example, 300 bonus seconds with a board total of 2 per second gives 600.
        get { return levelUpBonusSeconds * BoardManager.Instance.TotalPlantTreeDps(); }
    }

    public double OxigenRequire(int index)
    {
        // Level 3 gives 50 * 1.5^2 = 112.5, which Math.Round rounds half to even, giving 112.
        // Level 1 gives 50 exactly.
        return System.Math.Round(firstLevelOxigen * System.Math.Pow(oxigenGrowth, index - 1));
    }

    public void AddOxigen(double addenOxigen)
    {
        double oxigen = currentLevel.Oxigen + addenOxigen;
        // For example, at level 1 with 40 oxygen, adding 100 gives 140. That is at least 50, so it
        // drops to 90 and goes to level 2. 90 covers level 2's 75, so it drops to 15 and goes to
        // level 3. 15 is below 112, so the loop stops.
        while (oxigen >= currentLevel.OxigenRequire)
        {
            oxigen -= currentLevel.OxigenRequire;
            NextLevel();
        }
        // This is written after the loop because each NextLevel replaces currentLevel with a new
        // Level whose Oxigen starts at 0.
        currentLevel.Oxigen = oxigen;
    }

    public Level NextLevel()
    {
        return UpgradeToLevel(currentLevel.Index + 1);
    }

    public Level UpgradeToLevel(int level)
    {
        // The new Level starts with 0 oxygen. It is saved before listeners receive the index, so
        // they see the stored state.
        currentLevel = new Level(level, OxigenRequire(level));
        Save();
        EventDispacher<int>.Dispatch(EventName.On_Level_Changed, level);
        return currentLevel;
    }

    public void Save()
    {
        PlayerPrefs.SetInt(Level_Key, currentLevel.Index);
        PlayerPrefs.SetString(Oxigen_Key, currentLevel.Oxigen.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }
}

public class Level
{
    public int Index { get; private set; }
    public double OxigenRequire { get; private set; }
    public double Oxigen { get; set; }

    public Level(int index, double oxigenRequire)
    {
        Index = index;
        OxigenRequire = oxigenRequire;
    }

    /// <summary>
    /// How full the oxygen bar is, 0 to 1.
    /// </summary>
    public float PercentOxigen
    {
        // AddOxigen keeps Oxigen below OxigenRequire, so after it runs this ratio stays under 1.
        get { return (float)(Oxigen / OxigenRequire); }
    }
}
