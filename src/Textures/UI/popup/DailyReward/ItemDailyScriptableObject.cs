using System.Collections.Generic;
using UnityEngine;

namespace Textures.UI.popup.DailyReward
{
    /// <summary>
    /// The calendar's rewards, one per day in order; days 7 and 14 are the bonus cells.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/DailyReward", fileName = "DailyRewardData")]
    public class ItemDailyScriptableObject : ScriptableObject
    {
        public List<ItemDailyReward> listDaily = new List<ItemDailyReward>();
    }
}
