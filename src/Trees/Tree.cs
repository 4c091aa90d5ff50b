using System;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// One kind of tree. Its upgrader holds the level of its newest planting (seed); older plantings
/// stay at the top level. An ordinary tree unlocks by level (or by videos), a special tree by
/// collecting its cards, a gift tree by a reward. Its look changes every ten levels, one band per
/// entry of its icon and skeleton lists.
/// </summary>
[CreateAssetMenu(menuName = "Data/Tree", fileName = "Tree")]
public class Tree : ScriptableObject
{
    public string idString;
    [SerializeField] private bool specialTree;
    [SerializeField] private bool giftTree;
    [SerializeField] private int levelUnlocked;
    // Plain values where no config gives one: a replant costs replantCostGrowth times the
    // planting before it, and income rises by baseDps with every level.
    [SerializeField] private float plantCost;
    [SerializeField] private float replantCostGrowth = 2;
    [SerializeField] private float timePlant;
    [SerializeField] private double baseDps;
    public int cardRequire;
    [SerializeField] private int indexShowUI;
    [SerializeField] private bool showUnlockVideoButton = true;
    [SerializeField] private Sprite[] icons;
    [SerializeField] private SkeletonDataAsset[] skeletonDataAssets;
    [SerializeField] private float[] oxigenSpawnPosY;
    public Upgrader upgrader = new Upgrader();

    private bool plantting;
    private int collectCard;
    private bool giftTreeActive;

    public string Key
    {
        get { return idString; }
    }

    public string Name
    {
        get { return name; }
    }

    public bool SpecialTree
    {
        get { return specialTree; }
    }

    public bool GiftTree
    {
        get { return giftTree; }
    }

    public int LevelUnlocked
    {
        get { return levelUnlocked; }
    }

    public int IndexShowUI
    {
        get { return indexShowUI; }
        set { indexShowUI = value; }
    }

    /// <summary>
    /// Cleared once the videos that unlock this tree before its level have been watched.
    /// </summary>
    public bool ShowUnlockVideoButton
    {
        get { return showUnlockVideoButton; }
        set { showUnlockVideoButton = value; }
    }

    /// <summary>
    /// One video more for every treeUnlockVideoFactor trees down the list.
    /// </summary>
    public int UnlockVideoCountRequire
    {
        get { return 1 + upgrader.index / GameConfigManager.Instance.gameconfig.treeUnlockVideoFactor; }
    }

    /// <summary>
    /// Planted at least once, or its first planting is growing.
    /// </summary>
    public bool Unlocked
    {
        get { return upgrader.seed > 0 || plantting; }
    }

    /// <summary>
    /// Has grown at least once, so it earns.
    /// </summary>
    public bool Activated
    {
        get { return upgrader.seed > 0; }
    }

    public bool CanUnlocked
    {
        get
        {
            if (specialTree) return MaxCollectCard;
            if (giftTree) return giftTreeActive;
            return LevelManager.Instance.CurrentLevel.Index >= levelUnlocked ||
                   (!showUnlockVideoButton && GameConfigManager.Instance.gameconfig.unlockTreeWithVideo);
        }
    }

    /// <summary>
    /// Starting a planting pays its cost; the planting ends with Plant.
    /// </summary>
    public bool Plantting
    {
        get { return plantting; }
        set
        {
            if (value && !plantting)
            {
                GameController.instance.SpendCoin(PlantCost);
            }
            plantting = value;
        }
    }

    /// <summary>
    /// The cost of the next planting: plantCost for the first, growing with each replant.
    /// </summary>
    public float PlantCost
    {
        get
        {
            return (float)Math.Round(plantCost * Math.Pow(replantCostGrowth, upgrader.seed) *
                                     GameConfigManager.Instance.GameBalancingUpgradesPricesMultiplayer);
        }
    }

    /// <summary>
    /// Growing time in seconds; zero while the test menu's switch is on.
    /// </summary>
    public float TimePlant
    {
        get
        {
            if (GameSetting.FakeTimePlantZero) return 0;
            return (float)(timePlant * GameConfigManager.Instance.GameBalancingUpgradesTimeMultiplayer);
        }
    }

    /// <summary>
    /// The growing planting becomes the newest seed at level 1.
    /// </summary>
    public void Plant()
    {
        plantting = false;
        upgrader.seed++;
        upgrader.CurrentLevel = 1;
        DispatchUpgrade(false);
    }

    public int CollectCard
    {
        get { return collectCard; }
        set { collectCard = Mathf.Clamp(value, 0, cardRequire); }
    }

    public bool MaxCollectCard
    {
        get { return collectCard >= cardRequire; }
    }

    public void CollectedCard()
    {
        CollectCard = collectCard + 1;
    }

    public bool GiftTreeActive
    {
        get { return giftTreeActive; }
        set { giftTreeActive = value; }
    }

    public Sprite Icon(int level)
    {
        return icons[Band(level, icons.Length)];
    }

    public SkeletonDataAsset SkeletonDataAsset(int level)
    {
        return skeletonDataAssets[Band(level, skeletonDataAssets.Length)];
    }

    /// <summary>
    /// Where the oxygen of a planting rises from, by the look of that planting's level.
    /// </summary>
    public float OxigenSpawnPosY(int seed)
    {
        int level = seed == upgrader.seed ? upgrader.CurrentLevel : upgrader.maxLevel;
        return oxigenSpawnPosY[Band(level, oxigenSpawnPosY.Length)];
    }

    /// <summary>
    /// Ten levels a band, as the grown popup counts them: 1-9, 10-19 ... the last entry from there up.
    /// </summary>
    private int Band(int level, int count)
    {
        return Mathf.Clamp(level / 10, 0, count - 1);
    }

    /// <summary>
    /// Income per second of a planting at a level; special and gift trees earn the config's bonus.
    /// </summary>
    public double GetDps(int level)
    {
        double bonus = specialTree || giftTree ? GameConfigManager.Instance.IncomeIncreaseForSpecialTree : 1;
        return baseDps * level * bonus;
    }

    public double GetBaseDps()
    {
        return baseDps * upgrader.CurrentLevel;
    }

    public double GetCurrentEffectiveDps()
    {
        return GetDps(upgrader.CurrentLevel);
    }

    public bool CanUpgrade(int n, double coin)
    {
        return Activated && !plantting && n > 0 && upgrader.CurrentLevel + n <= upgrader.maxLevel &&
               coin >= upgrader.GetTotalCost(n);
    }

    public void Upgrade()
    {
        UpgradeLevels(1, false);
    }

    public void UpgradeX10(int n)
    {
        UpgradeLevels(n, true);
    }

    private void UpgradeLevels(int n, bool x10)
    {
        GameController.instance.SpendCoin(upgrader.GetTotalCost(n));
        upgrader.Upgrade(n);
        DispatchUpgrade(x10);
    }

    private void DispatchUpgrade(bool x10)
    {
        EventDispacher<PlantTreeData>.Dispatch(EventName.On_Upgrade_Tree, new PlantTreeData
        {
            key = Key,
            seed = upgrader.seed,
            avatar = SkeletonDataAsset(upgrader.CurrentLevel),
            upgradeX10 = x10
        });
    }

    [Serializable]
    private class TreeData
    {
        public int level;
        public int seed;
        public bool plantting;
        public int collectCard;
        public bool giftTreeActive;
        public int indexShowUI;
        public bool showUnlockVideoButton;
    }

    public void BindPersistentData(string data)
    {
        TreeData d = JsonUtility.FromJson<TreeData>(data);
        upgrader.seed = d.seed;
        upgrader.CurrentLevel = d.level;
        plantting = d.plantting;
        collectCard = d.collectCard;
        giftTreeActive = d.giftTreeActive;
        indexShowUI = d.indexShowUI;
        showUnlockVideoButton = d.showUnlockVideoButton;
    }

    public string GetPersistentData()
    {
        return JsonUtility.ToJson(new TreeData
        {
            level = upgrader.CurrentLevel,
            seed = upgrader.seed,
            plantting = plantting,
            collectCard = collectCard,
            giftTreeActive = giftTreeActive,
            indexShowUI = indexShowUI,
            showUnlockVideoButton = showUnlockVideoButton
        });
    }
}
