/// <summary>
/// Persistent store of every tree's progress, keyed by tree key, under KEY_TreeData.
/// </summary>
public class TreeStorage : PersistentDataStorage
{
    protected override void SetPath()
    {
        path = GameSetting.Tree_Save_Path;
    }
}
