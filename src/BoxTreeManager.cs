/*
 * Keeps the plant trees stored in the box, as a singleton created and loaded from BoxTreeStorage
 * on first access. Pushing copies a tree to the front of the list and adds it to the UI, and
 * removing takes that exact instance out of both. Save rewrites storage from the list, and Load
 * splits each stored key to find its tree again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class BoxTreeManager
{
    private BoxTreeStorage storage;

    private static BoxTreeManager instance;

    private bool loaded;

    public static BoxTreeManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new BoxTreeManager(new BoxTreeStorage());
                instance.Load();
                Debug.LogError("Load Box Tree Instance");
            }

            return instance;
        }
    }

    public BoxTreeManager(BoxTreeStorage storage)
    {
        this.storage = storage;
    }

    private List<PlantTree> planttreeItems = new List<PlantTree>();

    public List<PlantTree> PlanttreeItems => planttreeItems;

    public void PushPlantTreeToBox(PlantTree plantTree)
    {
        // A copy is stored, so later changes to the board's PlantTree do not reach the boxed one.
        // Only seed, tree and bug are copied.
        PlantTree temp = new PlantTree();
        temp.seed = plantTree.seed;
        temp.tree = plantTree.tree;
        temp.bug = plantTree.bug;

        planttreeItems.Insert(0, temp);
        BoxTreeUIManager.instance.PushNewItem(temp);
    }

    public void RemovePlantTreeFromBox(PlantTree plantTree)
    {
        if (planttreeItems.Contains(plantTree))
        {
            BoxTreeUIManager.instance.RemoveItem(plantTree);
            planttreeItems.Remove(plantTree);
        }
    }

    void Load()
    {
        if (loaded)
        {
            Debug.LogError("BoxTreeManager is loaded");
        }

        string[] separator = new string[] { "{0000}" };
        foreach (var key in storage.Data.Keys)
        {
            var data = storage.Data[key];
            // Entries with null data are skipped and not added to the list.
            if (data == null) continue;
            // Keeps the text before the first "{0000}", which is the tree key written by Save.
            var treeKey = key.Split(separator, System.StringSplitOptions.None)[0];
            PlantTree temp = new PlantTree(TreeManager.Instance.GetTree(treeKey));
            temp.BindPersistentData(data);
            planttreeItems.Add(temp);
        }

        loaded = true;
    }

    public void Save()
    {
        // Clearing first drops entries for removed trees. The index keeps keys unique when one
        // tree appears twice: with tree key K, the first two entries become K{0000}0 and K{0000}1.
        storage.Data.Clear();
        var index = 0;
        foreach (var plantTree in planttreeItems)
        {
            string key = plantTree.tree.Key + "{0000}" + index;
            var data = plantTree.GetPersistentData();
            storage.Data.Add(key, data);
            index++;
        }

        storage.Save();
    }
}
