namespace Textures.UI.popup.DailyReward
{
    /// <summary>
    /// One day's reward: value is the coins for a coin day; valueView is the text of its cell.
    /// </summary>
    [System.Serializable]
    public class ItemDailyReward
    {
        public string name;
        public bool isClaim;
        public string valueView;
        public TypeRewardDaily typeRewardDaily;
        public double value;
    }
}
