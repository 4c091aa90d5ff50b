/*
 * Holds tuning values for the bird fly mini game as a ScriptableObject asset that is read at
 * runtime from a Resources path. An editor context-menu action copies most of these values into a
 * serializable data class and logs the result as JSON.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "BirdFlyGameConfig",fileName = "BirdFlyGameConfig")]
public class BirdFlyGameConfig : ScriptableObject
{
    private const string PATH = "GameConfig/BirdFlyGameConfig";
    [Header("____________________________________________________________________________")] 
    public int birdStartDelay = 120;
    public float birdTotalSpeed = 7f;
    public float birdTotalSpeedWhenDied = 2f;
    public int birdTimeRestart = 20;
    public int birdNewTimeRestart = 20;
    public int birdXnValue = 2;


    /// <summary>
    /// Resources.Load returns null when no asset of this type exists at PATH, so callers get null
    /// rather than default values.
    /// </summary>
    public static BirdFlyGameConfig Load()
    {
        return Resources.Load<BirdFlyGameConfig>(PATH);
    }

    [ContextMenu("ConvertToJson")]
    private void ConvertToJson()
    {
        // BirdFlyPersistentData has no field for birdTotalSpeedWhenDied, so that value is left out
        // of the JSON.
        BirdFlyPersistentData data = new BirdFlyPersistentData();
        data.birdNewTimeRestart = birdNewTimeRestart;
        data.birdTimeRestart = birdTimeRestart;
        data.birdTotalSpeed = birdTotalSpeed;
        data.birdStartDelay = birdStartDelay;
        data.birdXnValue = birdXnValue;
        Debug.LogError(JsonUtility.ToJson(data));
    }

    public static string Firebase_Bird_Fly_Game_Config_Key = "Bird_Fly_Game_Config";

    [Serializable]
    public class BirdFlyPersistentData
    {
        public int birdStartDelay;
        public float birdTotalSpeed;
        public int birdTimeRestart;
        public int birdNewTimeRestart;
        public int birdXnValue;
    }
}
