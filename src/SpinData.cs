/*
 * Holds the list of spin items as a ScriptableObject. It is loaded lazily from Resources on the
 * first Instance access and then cached. If the asset is missing, Instance returns null and
 * loading is tried again on the next access.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Data/SpinData", fileName = "SpinData")]
public class SpinData : ScriptableObject
{
    [SerializeField]
    private List<SpinItem> spinItem = new List<SpinItem>();
    public List<SpinItem> SpinItem
    {
        get
        {
            return spinItem;
        }
    }

    private const string PATH = "Spin/SpinData";
    private static SpinData instance;
    public static SpinData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<SpinData>(PATH);
            }
            return instance;
        }
    }
}
