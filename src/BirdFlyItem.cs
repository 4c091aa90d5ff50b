/*
 * Describes one bird reward: its type, its selection weight, and the title, description, value and
 * image shown for it.
 */
using System;
using UnityEngine;

[Serializable]
public class BirdFlyItem : MonoBehaviour
{
    public BirdFlyType type;
    public int weight;
    public Sprite icon;

    [Header("Bird Fly Reward")] [Space(20f)]
    public string rewardTittle;

    public string rewardDescription { get; set; }
    public double rewardValue;
    public Sprite rewardImage;
}
