using Spine.Unity;

/// <summary>
/// What an upgrade event carries: which planting of which tree, the look of its new level and
/// whether several levels were bought at once.
/// </summary>
public class PlantTreeData
{
    public string key;
    public int seed;
    public SkeletonDataAsset avatar;
    public bool upgradeX10;
}
