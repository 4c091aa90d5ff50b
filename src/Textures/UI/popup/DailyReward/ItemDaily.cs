using UnityEngine;

namespace Textures.UI.popup.DailyReward
{
    /// <summary>
    /// A cell of the calendar; indexDay is its zero-based day.
    /// </summary>
    public class ItemDaily : MonoBehaviour
    {
        public int indexDay;
    }
}
