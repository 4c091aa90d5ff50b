/*
 * Serializable snapshot of a bird reward, handed to the reward popup.
 */
using System;
using UnityEngine;

[Serializable]
public class BirdFlyRewardItem
{
    public BirdFlyType rewardType;
    public Sprite rewardImage;
    public string rewardTittle;
    public string rewardDescription;
    public double rewardValue;
}
