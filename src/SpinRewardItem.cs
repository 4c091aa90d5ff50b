/*
 * Data for one spin-wheel reward, which SpinRewardPopup reads.
 */
using UnityEngine;

public class SpinRewardItem
{
    /// <summary>
    /// Chooses which description block SpinRewardPopup shows and how rewardValue is formatted.
    /// </summary>
    public SpinType rewardType;
    public Sprite rewardImage;
    public string rewardTittle;
    public string rewardDescription;
    /// <summary>
    /// Shown as currency for Gold and as a time for the active power-up types.
    /// </summary>
    public double rewardValue;
}
