using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The asset listing every tree: ordinary, special and gift trees in display order.
/// </summary>
[CreateAssetMenu(menuName = "Data/TreeResources", fileName = "TreeResource")]
public class TreeResources : ScriptableObject
{
    public List<Tree> trees = new List<Tree>();

    public static TreeResources Load(string name)
    {
        return Resources.Load<TreeResources>(name);
    }
}
