/*
 * Keeps every tree defined in a TreeResources asset, binds saved per-tree data from TreeStorage
 * onto those trees, and splits them into regular, special and gift lists. InitInstance must run
 * before Instance is used, because Instance returns null until then and InitInstance performs the
 * load. Card collection, gift activation and special-list sorting change tree state and then
 * update UI managers. Save writes each tree's current data into storage before storage itself
 * saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Textures.UI.popup.DailyReward;
using UnityEngine;

public class TreeManager
{
    private TreeResources resource;
    private TreeStorage storage;
    private bool loaded;
    private static TreeManager instance;

    /// <summary>
    /// A second call logs an error and keeps the existing instance. Load runs straight away, so a
    /// non-null Instance always has its lists filled.
    /// </summary>
    public static void InitInstance()
    {
        if (instance != null)
        {
            Debug.LogError("Instance already existed");
            return;
        }
        instance = new TreeManager(TreeResources.Load("TreeResource"));
        instance.Load();
    }
    public static TreeManager Instance
    {
        get
        {
            return instance;
        }
    }

    public static void ReleaseInstance()
    {
        if (instance != null)
        {
            instance.trees = null;
            instance = null;
        }
    }
    /// <summary>
    /// treeAlls holds every tree from the resource, and trees leaves out special and gift trees.
    /// specialTreesSort is cleared and refilled in place, so a caller that keeps the list returned
    /// by SpecialTreesSort sees later sorts.
    /// </summary>
    private List<Tree> trees = new List<Tree>();
    private List<Tree> specialTrees = new List<Tree>();
    private List<Tree> giftTrees = new List<Tree>();
    private List<Tree> treeAlls = new List<Tree>();
    private List<Tree> specialTreesSort = new List<Tree>();

    public Tree currentCollectCardTree;
    /// <summary>
    /// True as soon as any special tree is still below its card maximum; an empty special list
    /// gives false.
    /// </summary>
    public bool CanReceivedCardTree
    {
        get
        {
            foreach (var specialTree in specialTrees)
            {
                if (!specialTree.MaxCollectCard) return true;
            }
            return false;
        }
    }

    public TreeManager(TreeResources resource)
    {
        this.resource = resource;
        storage = new TreeStorage();
    }
    public List<Tree> Trees
    {
        get { return trees; }
    }
    public List<Tree> SpecialTrees
    {
        get { return specialTrees; }
    }

    public List<Tree> SpecialTreesSort
    {
        get { return specialTreesSort; }
    }

    public List<Tree> SpecialActiveTrees
    {
        get { return specialTrees.FindAll(item => item.CollectCard > 0); }
    }

    /// <summary>
    /// This only replaces the entry for tree.Key in storage. Nothing is written out until Save
    /// calls storage.Save.
    /// </summary>
    public void SetDataDirty(Tree tree)
    {
        var data = tree.GetPersistentData();
        storage[tree.Key] = data;
    }
    public Tree GetTree(string idString)
    {
        // Searches all trees, including special and gift ones, by idString. When there is no match
        // it logs an error and returns null.
        var tree = treeAlls.Find(item => item.idString == idString);
        if (tree == null)
        {
            Debug.LogError("Nothing tree ???");
        }
        return tree;
    }
    public int TotalLevels
    {
        get
        {
            // Sums CurrentLevel over regular trees only: levels 3, 0 and 5 give 8.
            return trees.Aggregate(0, (current, g) => current + g.upgrader.CurrentLevel);
        }
    }
    public int TotalUnlockedTrees
    {
        get
        {
            // If the manager is not loaded, this logs an error and still counts whatever trees the
            // list holds.
            if (!loaded)
            {
                Debug.LogError("TreeManager is not loaded");
            }
            return trees.Aggregate(0, (acc, tree) => (tree.Unlocked) ? acc + 1 : acc);
        }
    }
    public Tree HighestDpsTree
    {
        get
        {
            // OrderByDescending is a stable sort, so when two trees have the same base DPS the
            // earlier one in the list wins. It returns null when no tree is activated.
            return ActiveTrees.OrderByDescending(i => i.GetBaseDps()).FirstOrDefault();
        }
    }
    public Tree LastUnlockedTree
    {
        get
        {
            return ActiveTrees.LastOrDefault();
        }
    }

    public void CollectedCard(string key)
    {
        Tree targetTree = specialTrees.Find(item => item.Key == key);
        CollectedCard(targetTree);
    }

    /// <summary>
    /// Matches a special tree by Name and fills its card count to cardRequire. The notification
    /// runs only on success, because the failure branch returns before it.
    /// </summary>
    public void ActivateSpecialTree(string name)
    {
        Tree targetTree = specialTrees.Find(item => item.Name.Equals(name));
        if (targetTree != null && !targetTree.MaxCollectCard)
        {
            targetTree.CollectCard = targetTree.cardRequire;
            SpecialTreeViewManager.instance.SortListSpecialTree();
            Debug.LogError("Activate " + targetTree.name);
        }
        else
        {
            Debug.LogError("Cannot Activate Special Tree");
            return;
        }
        NotificationCenter.instance.UpdateNotification(true,
            NotificationCenter.NotificationType.SpecialTreeNotification);
    }

    private void CollectedCard(Tree collectedTree)
    {
        if (collectedTree == null)
        {
            Debug.LogError("Not Tree With key");
            return;
        }

        collectedTree.CollectedCard();
        // The event is sent only while a SpecialTreeViewManager instance exists.
        if (SpecialTreeViewManager.instance != null) EventDispacher<string>.Dispatch(EventName.On_Collected_Card, collectedTree.Key);

        // Once the tree offered in fake mode reaches its card maximum, the flag is turned off, so
        // later RandomCollectCard calls pick at random.
        if (collectedTree.MaxCollectCard && GameSetting.FakeSpecialTree)
        {
            GameSetting.FakeSpecialTree = false;
            Debug.LogError("Fake Tree MaxCollected Card");
        }

        Debug.LogError(collectedTree.name);
    }
    public Tree RandomCollectCard()
    {
        // In fake mode the first special tree is offered every time until it is maxed; after that
        // the random pool below is used.
        if (GameSetting.FakeSpecialTree)
        {
            var newTree = specialTrees[0];
            if (newTree != null && !newTree.MaxCollectCard)
            {
                Debug.LogError("fake tree " + newTree.Name);
                currentCollectCardTree = newTree;
                return currentCollectCardTree;
            }
        }
        // The pool holds special trees that are still locked and not maxed. Random.Range with int
        // bounds excludes the upper bound, so with 3 candidates it returns 0, 1 or 2.
        var collectCards = specialTrees.FindAll(item => !item.Unlocked && !item.MaxCollectCard);
        if (collectCards.Count == 0 || collectCards == null) return null;
        var random = UnityEngine.Random.Range(0, collectCards.Count);
        currentCollectCardTree = collectCards[random];
        return currentCollectCardTree;
    }

    /// <summary>
    /// Uses the tree chosen by the last RandomCollectCard. If none has been chosen, the private
    /// overload logs an error and does nothing.
    /// </summary>
    public void ReceiveCollectCardValue()
    {
        CollectedCard(currentCollectCardTree);
    }

    private void Load()
    {
        // A repeated load logs an error but still rebuilds every list.
        if (loaded)
        {
            Debug.LogErrorFormat("TreeManager is + loaded");
        }
        treeAlls = new List<Tree>(resource.trees);
        int max = treeAlls.Count;
        for (var i = 0; i < max; i++)
        {
            var tree = treeAlls[i];
            var data = storage[tree.Key];
            // Trees with no stored entry keep the values defined in the asset.
            if (data != null)
            {
                tree.BindPersistentData(data);
            }
        }
        // A tree flagged as both special and gift ends up in the special and gift lists and is
        // left out of trees.
        trees = new List<Tree>(treeAlls.FindAll(item => !item.SpecialTree && !item.GiftTree));
        specialTrees = new List<Tree>(treeAlls.FindAll(item => item.SpecialTree));
        giftTrees = new List<Tree>(treeAlls.FindAll(item => item.GiftTree));

        UpdateLastUnlockIndex();

        loaded = true;
    }

    /// <summary>
    /// Finds the first regular tree that is locked, whose LevelUnlocked is above the current level
    /// index, and that shows the unlock video button. It stores that tree's upgrader index on
    /// GameController, or -1 if there is no such tree.
    /// </summary>
    public void UpdateLastUnlockIndex()
    {
        var tree = trees.Find(item =>
            !item.Unlocked && !item.SpecialTree && LevelManager.Instance.CurrentLevel.Index < item.LevelUnlocked &&
            item.ShowUnlockVideoButton);
        int lockedIndex = -1;
        if (tree != null)
        {
            lockedIndex = tree.upgrader.index;
        }
        GameController.instance.LastTreeUnlockedIndex= Math.Max(-1, lockedIndex);
	}
    /// <summary>
    /// Replaces this manager's storage with a new TreeStorage, loads the tree resource again and
    /// binds the stored data to those trees. It then compares them by position with treeAlls on
    /// count, CurrentLevel and seed. It returns false at the first difference, and because the
    /// storage field is replaced, later Save calls use the new storage.
    /// </summary>
    public bool SafeData()
    {
        storage = new TreeStorage();
        var currentTrees = new List<Tree>(TreeResources.Load("TreeResource").trees);
        int max = currentTrees.Count;
        for (var i = 0; i < max; i++)
        {
            var tree = currentTrees[i];
            var data = storage[tree.Key];
            if (data != null)
            {
                tree.BindPersistentData(data);
            }
        }
        if (currentTrees.Count != treeAlls.Count)
        {
            Debug.LogError("Count diverse");
            return false;
        }
        for (int i = 0; i < treeAlls.Count; i++)
        {
            var curr = treeAlls[i];
            var other = currentTrees[i];
            if (curr.upgrader.CurrentLevel != other.upgrader.CurrentLevel || curr.upgrader.seed != other.upgrader.seed)
            {
                Debug.LogError("Tree Data Item Diverse " + curr.Name);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Tries the first named gift tree, then the second, activates whichever is not yet active and
    /// highlights it. If both are already active it logs an error and returns without highlighting.
    /// </summary>
    public void ClaimTreeDailyReward()
    {
        var reward = giftTrees.Find(item => item.Name.Equals("OLLY"));
        if (reward != null && !reward.GiftTreeActive)
        {
            ActivateGiftTree(reward.Name);
        }
        else
        {
            reward = giftTrees.Find(item => item.Name.Equals("C-PAIN"));
            if (reward != null && !reward.GiftTreeActive)
            {
                ActivateGiftTree(reward.Name);
            }
            else
            {
                Debug.LogError("Cannot collect Tree Reward");
                return;
            }
        }

        HighLight(reward.Key);
    }

    /// <summary>
    /// Picks the same way as ClaimTreeDailyReward without changing any state, so calling this and
    /// then the claim, with nothing in between, refers to the same tree.
    /// </summary>
    public Tree GetTreeDailyReward()
    {
        var reward = giftTrees.Find(item => item.Name.Equals("OLLY"));
        if (reward != null && !reward.GiftTreeActive)
        {
            return reward;
        }
        else
        {
            reward = giftTrees.Find(item => item.Name.Equals("C-PAIN"));
            if (reward != null && !reward.GiftTreeActive)
            {
                return reward;
            }
            else
            {
                Debug.LogError("Cannot get Tree Reward");
                return null;
            }
        }
    }

    public void ClaimVideoTree()
    {
        // Only one gift tree is offered here. If it is already active, the method logs and returns
        // before sending the notification.
        var reward = giftTrees.Find(item => item.Name.Equals("OCTUS"));
        if (reward != null && !reward.GiftTreeActive)
        {
            ActivateGiftTree(reward.Name);
        }
        else
        {
            Debug.LogError("Cannot collect Tree Reward");
            return;
        }

        NotificationCenter.instance.UpdateNotification(true,
            NotificationCenter.NotificationType.SpecialTreeNotification);
    }
    public Tree GetVideoTree()
    {
        var reward = giftTrees.Find(item => item.Name.Equals("OCTUS"));
        if (reward != null && !reward.GiftTreeActive)
        {
            return reward;
        }
        else
        {
            Debug.LogError("Cannot get Video Tree");
            return null;
        }
    }

    /// <summary>
    /// Besides activating the tree and re-sorting the special view, this also calls SaveDayReward,
    /// including when the call comes from ClaimVideoTree.
    /// </summary>
    private void ActivateGiftTree(string name)
    {
        Tree targetTree = giftTrees.Find(item => item.Name.Equals(name));
        if (targetTree != null && !targetTree.GiftTreeActive)
        {
            targetTree.GiftTreeActive = true;
            SpecialTreeViewManager.instance.SortListSpecialTree();
            Debug.LogError("Activate " + targetTree.name);
            DailyRewardController.Instance.SaveDayReward();
        }
        else
        {
            Debug.LogError("Gift Tree null or already unlocked");
        }
    }

    /// <summary>
    /// Builds the display order as active gift trees, then unlocked special trees (both ordered by
    /// their previous IndexShowUI), then the remaining special trees by card count, highest first.
    /// Each IndexShowUI is then rewritten to its new position; for example, one active gift tree
    /// and two unlocked special trees put the first locked special tree at index 3.
    /// </summary>
    public void SortSpecialTreeList()
    {
        List<Tree> specialUnlockedTrees = specialTrees.FindAll(item => item.Unlocked);
        List<Tree> special = specialTrees.Where(item => !specialUnlockedTrees.Contains(item)).ToList();
        List<Tree> giftTreeSpecial = giftTrees.FindAll(item => item.GiftTreeActive);
        special = special.OrderByDescending(item => item.CollectCard).ToList();
        specialUnlockedTrees = specialUnlockedTrees.OrderBy(item => item.IndexShowUI).ToList();
        giftTreeSpecial = giftTreeSpecial.OrderBy(item => item.IndexShowUI).ToList();
        specialTreesSort.Clear();
        specialTreesSort.AddRange(giftTreeSpecial);
        specialTreesSort.AddRange(specialUnlockedTrees);
        specialTreesSort.AddRange(special);

        for (int i = 0; i < specialTreesSort.Count; i++)
        {
            specialTreesSort[i].IndexShowUI = i;
        }
    }

    /// <summary>
    /// Returns a new list of activated regular trees in resource order. LastUnlockedTree takes the
    /// last item of this list.
    /// </summary>
    public List<Tree> ActiveTrees
    {
        get
        {
            return trees.FindAll(item => item.Activated);
        }
    }

    /// <summary>
    /// Matches idString against the argument and opens the special tab for special or gift trees,
    /// or the tree tab otherwise. An unknown id does nothing.
    /// </summary>
    public void HighLight(string treeKey)
    {
        var tree = treeAlls.Find(item => item.idString.Equals(treeKey));
        if (tree != null)
        {
            if (tree.SpecialTree || tree.GiftTree)
            {
                Tab.instance.OpenTab(Tab.TabState.SpecialTree);
                SpecialTreeViewManager.instance.HightLight(tree);
            }
            else
            {
                Tab.instance.OpenTab(Tab.TabState.Tree);
                TreeViewManager.instance.HightLight(tree);
            }
        }
    }
    public void Save()
    {
        // Copies the data of every tree into storage first, so changes on trees never passed to
        // SetDataDirty are saved as well.
        PersistAllData();
        storage.Save();
    }
    private void PersistAllData()
    {
        int max = treeAlls.Count;
        for (int i = 0; i < max; i++)
        {
            SetDataDirty(treeAlls[i]);
        }
    }
}
