/*
 * An asset singleton holding the x2 booster list. Instance loads it lazily from Resources at
 * X2Booster/X2BoosterData and caches it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The boosters the x2 badge can double, each with its relative chance.
/// </summary>
[CreateAssetMenu(menuName = "Data/X2BoosterData", fileName = "X2BoosterData")]
public class X2BoosterData : ScriptableObject
{
    [SerializeField]
    private List<X2BoosterItem> x2Boosters = new List<X2BoosterItem>();
    /// <summary>
    /// Returns the serialized list itself, so callers that change it edit the loaded asset.
    /// </summary>
    public List<X2BoosterItem> X2Boosters
    {
        get
        {
            return x2Boosters;
        }
    }

    private const string PATH = "X2Booster/X2BoosterData";
    private static X2BoosterData instance;
    public static X2BoosterData Instance
    {
        get
        {
            if (instance == null)
            {
                // Gives null if the asset is missing. Because instance stays null, the load is
                // tried again on the next call.
                instance = Resources.Load<X2BoosterData>(PATH);
            }
            return instance;
        }
    }
}
