/*
 * Wraps a LevelData object and passes level queries, oxygen changes, level advancement and saving
 * on to it. The shared instance is created from LevelData.Instance on first access and kept after
 * that.
 */
using UnityEngine;

public class LevelManager
{
    private LevelData levelData;
    private static LevelManager instance;
    public LevelData LevelData
    {
        get
        {
            return levelData;
        }
    }

    public static LevelManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelManager(global::LevelData.Instance);
            }
            return instance;
        }
    }

    /// <summary>
    /// A manager built here with some other LevelData is separate from the shared Instance.
    /// </summary>
    public LevelManager(LevelData levelData)
    {
        this.levelData = levelData;
    }

    public Level CurrentLevel
    {
        get
        {
            return levelData.CurrentLevel;
        }
    }

    public float PercentOxigen
    {
        get
        {
            // CurrentLevel is read fresh on each access, so after NextLevel or UpgradeToLevel the
            // percentage follows the new level.
            return levelData.CurrentLevel.PercentOxigen;
        }
    }

    public void AddOxigen(double addenOxigen)
    {
        levelData.AddOxigen(addenOxigen);
    }

    public Level NextLevel()
    {
        return levelData.NextLevel();
    }

    public Level UpgradeToLevel(int level)
    {
        return levelData.UpgradeToLevel(level);
    }

    public void Save()
    {
        levelData.Save();
    }
}
