using System;
using UnityEngine;

namespace Textures.UI.popup.DailyReward
{
    /// <summary>
    /// Opens the daily calendar once a day after the tutorial and counts the claimed days under
    /// KEY_COUNT_DAY (the last claimed day's index, -1 for none). Once the last day is claimed the
    /// calendar no longer opens.
    /// </summary>
    public class DailyRewardController : Singleton<DailyRewardController>
    {
        private const string Count_Day_Key = "KEY_COUNT_DAY";
        private const string Last_Claim_Date_Key = "KEY_LAST_DAILY_CLAIM_DATE";

        public bool isShowDaily;

        [SerializeField]
        private DailyRewardManager dailyRewardManager;

        private void Start()
        {
            if (TutorialManager.instance.TutorialDone && PlayerPrefs.GetString(Last_Claim_Date_Key, "") != Today
                && PlayerPrefs.GetInt(Count_Day_Key, -1) < dailyRewardManager.dailyRewardData.listDaily.Count - 1)
            {
                isShowDaily = true;
                dailyRewardManager.Show();
            }
        }

        private static string Today
        {
            get
            {
                return DateTime.Now.ToString("yyyy-MM-dd");
            }
        }

        /// <summary>
        /// Marks today's day claimed and returns its zero-based index.
        /// </summary>
        public int SaveDayReward()
        {
            int day = PlayerPrefs.GetInt(Count_Day_Key, -1) + 1;
            PlayerPrefs.SetInt(Count_Day_Key, day);
            PlayerPrefs.SetString(Last_Claim_Date_Key, Today);
            PlayerPrefs.Save();
            return day;
        }
    }
}
