/*
 * One spin entry with its weight, icon and reward. rewardDescription is an auto-property, so Unity
 * does not serialize it.
 */
using UnityEngine;

[System.Serializable]
public class SpinItem
{
	public SpinType type;
	public int weight;
	public Sprite icon;

	[Header("Spin Reward"), Space(20)]
	public string rewardTittle;

	public double rewardValue;

	public string rewardDescription { get; set; }

	public Sprite rewardImage;
}
