/*
 * A key/seed record and a storage class whose save path comes from GameSetting.
 */
using UnityEngine;

public class BoxTreeData
{
    public string key;
    public int seed;
}

public class BoxTreeStorage : PersistentDataStorage
{
    protected override void SetPath()
    {
        path = GameSetting.BoxTree_Save_Path;
    }
}
