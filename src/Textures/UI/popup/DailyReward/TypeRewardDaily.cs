namespace Textures.UI.popup.DailyReward
{
    /// <summary>
    /// The order indexes DailyRewardManager.iconValue.
    /// </summary>
    public enum TypeRewardDaily
    {
        COIN,
        TREE,
        BOOSTER_RAIN,
        BOOSTER_ANTI,
        BOOSTER_BE_LIKE_BEE
    }
}
