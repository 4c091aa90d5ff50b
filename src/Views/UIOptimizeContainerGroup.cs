using System;
using UnityEngine;

/// <summary>
/// What a plot hides when it is off screen: a tree's avatar, and the tree view that then skips
/// its oxygen and bubble effects.
/// </summary>
[Serializable]
public class UIOptimizeContainerGroup
{
    public GameObject container;
    public PlantTreeView plantTreeView;
}
