/*
 * Logs Firebase Analytics events and, when enabled, runs one Remote Config fetch on Start. A
 * coroutine polls the fetch task each frame, so the results are applied on Unity's main thread
 * once the task completes. On success, each known key is read and converted to int, double or
 * string. If the config holds the key, the value is written through a setter into
 * GameConfigManager. The bird-fly key is passed as one whole string to the manager's own apply
 * method.
 */
using System.Collections;
using System.Threading.Tasks;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using UnityEngine;

namespace LorleRo
{
    /// <summary>
    /// Sends the analytics events, and fetches the remote config at start to put its values over the
    /// local ones of GameConfigManager, key by key; keys the remote config does not hold keep theirs.
    /// </summary>
    public class MyFirebase : Singleton<MyFirebase>
    {
        /// <summary>
        /// Off, the game keeps its local config and never fetches.
        /// </summary>
        public bool GetValueFromRemoteConfig = true;

        private void Start()
        {
            if (GetValueFromRemoteConfig)
            {
                // This is the only automatic fetch. FetchDataAsync is public and can be called
                // again, and each call starts a separate pass.
                FetchDataAsync();
            }
        }

        public void SendLogEvent(string eventName)
        {
            FirebaseAnalytics.LogEvent(eventName);
        }

        public void FetchDataAsync()
        {
            StartCoroutine(FetchAndApply());
        }

        private IEnumerator FetchAndApply()
        {
            // Fetches and activates in one task, so GetValue afterwards reads the newly fetched
            // values.
            Task fetch = FirebaseRemoteConfig.FetchAndActivateAsync();
            // The task is polled rather than awaited so the code after the loop runs in the
            // coroutine on the main thread, where Unity objects and GameConfigManager can be
            // touched.
            while (!fetch.IsCompleted)
            {
                yield return null;
            }

            // A canceled task is completed but not faulted, so it falls through to applying
            // whatever values are active.
            if (fetch.IsFaulted)
            {
                // The local values stay.
                Debug.LogError("Remote config fetch failed: " + fetch.Exception.GetBaseException().Message);
                yield break;
            }

            ApplyRemoteValues(GameConfigManager.Instance);
        }

        /// <summary>
        /// Each key is applied on its own, in the order listed. A key the config lacks leaves that
        /// field at its local value, and the rest still apply.
        /// </summary>
        private void ApplyRemoteValues(GameConfigManager config)
        {
            ApplyDouble(config.FirebaseGameBalancingUpgradesPricesMultiplayerKey, v => config.GameBalancingUpgradesPricesMultiplayer = v);
            // This one writes into the nested gameconfig object rather than into the manager
            // itself.
            ApplyDouble(config.gameconfig.firebaseGameBalancingUpgradesPricesMultiplayerForBoardKey, v => config.gameconfig.GameBalancingUpgradesPricesMultiplayerForBoard = v);
            ApplyDouble(config.FirebaseGameBalancingUpgradesTimeMultiplayerKey, v => config.GameBalancingUpgradesTimeMultiplayer = v);
            // These three keys are constants on GameConfig, not fields read from the manager
            // instance.
            ApplyInt(GameConfig.KeyPercentShowPopupRate, v => config.PercentShowRatePopup = v);
            ApplyInt(GameConfig.KeyStepRate, v => config.StepRateShowRatePopup = v);
            ApplyInt(GameConfig.KeyLevelAllowShowPopupRate, v => config.LevelAllowShowPopupRate = v);
            ApplyInt(config.FirebaseLevelAdsKey, v => config.LevelAds = v);
            ApplyInt(config.FirebaseLevelShowAdsKey, v => config.LevelShowAds = v);
            ApplyInt(config.FirebaseDayToSendNotificationKey, v => config.DayToSendNotification = v);
            ApplyString(config.FirebaseNotiValidTimeKey, v => config.NotiValidTime = v);
            ApplyInt(config.FirebasePercentTreeHasBugKey, v => config.PercentTreeHasBug = v);
            ApplyInt(config.FirebaseBugTimerRemainingKey, v => config.BugTimerRemaining = v);
            ApplyInt(config.FirebaseTotalTapRemoveBugKey, v => config.TotalTapRemoveBug = v);
            ApplyInt(config.FirebaseIncomeBugDescreaseKey, v => config.IncomeBugDescrease = v);
            ApplyString(config.FirebaseBugNotiValidTimeKey, v => config.BugNotiValidTime = v);
            ApplyInt(config.FirebasePercentRandomBugIfNothingTreeHasBugKey, v => config.PercentRandomBugIfNothingTreeHasBug = v);
            ApplyInt(config.FirebasePercentShowAdsAfterClaimRewardKey, v => config.PercentShowAdsAfterClaimReward = v);
            ApplyInt(config.SET_COUNT_TIME_SHOW_INTERSTITIAL, v => config.DelayTimeForShowInterstitial = v);
            ApplyInt(config.FirebaseMiracleRainNotificationDelayTimeKey, v => config.MiracleRainNotificationDelayTime = v);
            ApplyInt(config.FirebaseAntiBugNotificationDelayTimeKey, v => config.AntiBugNotificationDelayTime = v);
            ApplyInt(config.FirebaseBeLikeBeeNotificationDelayTimeKey, v => config.BeLikeBeeNotificationDelayTime = v);
            ApplyInt(config.FirebaseSpinReadyNotificationDelayTimeKey, v => config.SpinReadyNotificationDelayTime = v);
            ApplyInt(config.FirebaseQuitGameNotificationDelayTimeKey, v => config.QuitGameNotificationDelayTime = v);
            ApplyInt(config.FirebaseMiracleRainNotificationPercentKey, v => config.MiracleRainNotificationPercent = v);
            ApplyInt(config.FirebaseAntiBugNotificationPercentKey, v => config.AntiBugNotificationPercent = v);
            ApplyInt(config.FirebaseBeLikeBeeNotificationPercentKey, v => config.BeLikeBeeNotificationPercent = v);
            ApplyInt(config.FirebaseSpinReadyNotificationPercentKey, v => config.SpinReadyNotificationPercent = v);
            ApplyInt(config.FirebaseQuitGameNotificationPercentKey, v => config.QuitGameNotificationPercent = v);
            ApplyInt(config.FirebaseTimeDistanceInvokeNotifyKey, v => config.TimeDistanceToInvokeNotify = v);
            // The method group becomes a Callback<string>, so the manager receives the whole
            // remote string and parses it itself.
            ApplyString(BirdFlyGameConfig.Firebase_Bird_Fly_Game_Config_Key, config.ApplyDataFromRemoteConfig);
        }

        private static void ApplyString(string key, Callback<string> apply)
        {
            ConfigValue value = FirebaseRemoteConfig.GetValue(key);
            // When the value is absent, the callback is never invoked, so the local value stays.
            if (value.HasValue)
            {
                apply(value.StringValue);
            }
        }

        private static void ApplyInt(string key, Callback<int> apply)
        {
            ConfigValue value = FirebaseRemoteConfig.GetValue(key);
            if (value.HasValue)
            {
                // The long is cast to int unchecked, so out-of-range values keep only the low 32
                // bits. For example, 4294967297 becomes 1.
                apply((int)value.LongValue);
            }
        }

        private static void ApplyDouble(string key, Callback<double> apply)
        {
            ConfigValue value = FirebaseRemoteConfig.GetValue(key);
            if (value.HasValue)
            {
                apply(value.DoubleValue);
            }
        }
    }
}
