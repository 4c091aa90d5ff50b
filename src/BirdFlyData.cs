/*
 * Holds the list of bird reward items in a ScriptableObject asset, which Instance loads from
 * Resources at "BirdFly/BirdFlyData" on first use and caches in a static field.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Data/BirdFlyData", fileName = "BirdFlyData")]
public class BirdFlyData : ScriptableObject
{
    private const string PATH = "BirdFly/BirdFlyData";
    private static BirdFlyData instance;

    [SerializeField] private List<BirdFlyItem> birdFlyItem = new List<BirdFlyItem>();

    public static BirdFlyData Instance
    {
        get
        {
            if (instance == null) instance = Resources.Load<BirdFlyData>(PATH);

            return instance;
        }
    }

    public List<BirdFlyItem> BirdFlyItem => birdFlyItem;
}
