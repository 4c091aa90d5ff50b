// Stands in for the two ad network wrappers that AdsGameManager drives (AdMob: banner, interstitial and
// rewarded video; Unity Ads: video placements) with their listener interfaces and settings, in namespace
// LorleRo as the caller sees them. A load reports back to the listener on the next frame (a failure
// instead while AdNetwork.NoFill is set: Unity Ads waits for fill up to its time-out); a shown interstitial closes and
// a shown video finishes with its reward on the next frame. What a person would see prints "[ad] ...".
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorleRo
{
    public enum AdSizeBanner
    {
        Banner,
        SmartBanner
    }

    public enum AdPositionBanner
    {
        Bottom,
        Top
    }

    public enum PriorityVideo
    {
        AdMobVideo,
        UnityVideo
    }

    public class AdNetwork
    {
        // Setting for the host and tests: while true no network has an ad to give (every load fails).
        public static bool NoFill { get; set; }

        public string nameAdNetwork;
        public string banner;
        public string interstitial;
        public string video;

        internal static void Later(MonoBehaviour owner, float seconds, Action action)
        {
            owner.StartCoroutine(Run(seconds, action));
        }

        private static IEnumerator Run(float seconds, Action action)
        {
            if (seconds > 0)
            {
                yield return new WaitForSeconds(seconds);
            }
            else
            {
                yield return null;
            }
            action();
        }
    }

    public interface IOnAdMobAds
    {
        void AdMobOnAdLoadedInterstitial();
        void AdMobOnAdClosedInterstitial();
        void AdMobOnAdFailedToLoadInterstitial();
        void AdMobOnAdLoadedBanner();
        void AdMobOnAdFailedToLoadBanner();
        void AdMobVideoLoaded();
        void AdMobVideoFinished(bool isReward);
        void AdMobVideoLoadFailed();
    }

    public interface IOnUnityAds
    {
        void UnityVideoLoaded();
        void UnityVideoFinished();
        void UnityVideoLoadFailed();
    }

    public class AdMobAds
    {
        private readonly MonoBehaviour owner;
        private readonly AdNetwork param;
        private readonly IOnAdMobAds listener;
        private bool interstitialReady;
        private bool videoReady;
        private bool bannerLoaded;
        private bool bannerVisible;
        private AdSizeBanner bannerSize;
        private AdPositionBanner bannerPosition;

        public AdMobAds(MonoBehaviour owner, string appId, AdNetwork param, IOnAdMobAds listener)
        {
            this.owner = owner;
            this.param = param;
            this.listener = listener;
        }

        public void LoadBanner(AdSizeBanner size, AdPositionBanner position)
        {
            AdNetwork.Later(owner, 0, () =>
            {
                if (AdNetwork.NoFill)
                {
                    listener.AdMobOnAdFailedToLoadBanner();
                    return;
                }
                bannerSize = size;
                bannerPosition = position;
                bannerLoaded = true;
                // A loaded banner is on screen until it is hidden, as AdMob shows it.
                SetBannerVisible(true);
                listener.AdMobOnAdLoadedBanner();
            });
        }

        public void ShowBanner()
        {
            SetBannerVisible(bannerLoaded);
        }

        public void HideBanner()
        {
            SetBannerVisible(false);
        }

        public void RemoveBanner()
        {
            SetBannerVisible(false);
            bannerLoaded = false;
        }

        // Height in pixels of the loaded banner (0 without one), for a phone 360 dp wide.
        public float GetBannerHeight()
        {
            if (!bannerLoaded)
            {
                return 0;
            }
            float density = Screen.width / 360f;
            float heightDp = Screen.height / density;
            float bannerDp = bannerSize == AdSizeBanner.Banner ? 50 : heightDp <= 400 ? 32 : heightDp <= 720 ? 50 : 90;
            return bannerDp * density;
        }

        private void SetBannerVisible(bool visible)
        {
            if (visible != bannerVisible)
            {
                bannerVisible = visible;
                Console.Error.WriteLine("[ad] " + param.nameAdNetwork + " banner " + (visible
                    ? "shown at the " + bannerPosition.ToString().ToLowerInvariant() + ", " + GetBannerHeight() + " px high"
                    : "hidden"));
            }
        }

        public void LoadInterstitial()
        {
            AdNetwork.Later(owner, 0, () =>
            {
                interstitialReady = !AdNetwork.NoFill;
                if (interstitialReady)
                {
                    listener.AdMobOnAdLoadedInterstitial();
                }
                else
                {
                    listener.AdMobOnAdFailedToLoadInterstitial();
                }
            });
        }

        public bool IsInterstitialReady()
        {
            return interstitialReady;
        }

        public void ShowInterstitial()
        {
            if (!interstitialReady)
            {
                return;
            }
            interstitialReady = false;
            Console.Error.WriteLine("[ad] " + param.nameAdNetwork + " interstitial shown");
            AdNetwork.Later(owner, 0, () =>
            {
                Console.Error.WriteLine("[ad] " + param.nameAdNetwork + " interstitial closed");
                listener.AdMobOnAdClosedInterstitial();
            });
        }

        public void LoadVideo()
        {
            AdNetwork.Later(owner, 0, () =>
            {
                videoReady = !AdNetwork.NoFill;
                if (videoReady)
                {
                    listener.AdMobVideoLoaded();
                }
                else
                {
                    listener.AdMobVideoLoadFailed();
                }
            });
        }

        public bool IsVideoReady()
        {
            return videoReady;
        }

        public void ShowVideo()
        {
            if (!videoReady)
            {
                return;
            }
            videoReady = false;
            Console.Error.WriteLine("[ad] " + param.nameAdNetwork + " rewarded video shown");
            AdNetwork.Later(owner, 0, () =>
            {
                Console.Error.WriteLine("[ad] " + param.nameAdNetwork + " rewarded video finished, reward given");
                listener.AdMobVideoFinished(true);
            });
        }
    }

    public class UnityAds
    {
        private readonly MonoBehaviour owner;
        private readonly IOnUnityAds listener;
        private readonly int timeOutLoadVideo;
        private readonly HashSet<string> readyPlacements = new HashSet<string>();

        public UnityAds(MonoBehaviour owner, string gameId, IOnUnityAds listener, int timeOutLoadVideo)
        {
            this.owner = owner;
            this.listener = listener;
            this.timeOutLoadVideo = timeOutLoadVideo;
        }

        public void LoadVideo(string placementId)
        {
            owner.StartCoroutine(Load(placementId));
        }

        // The load waits for fill: it is done on the first frame with fill, or gives up after the time-out.
        private IEnumerator Load(string placementId)
        {
            float waited = 0;
            do
            {
                yield return null;
                waited += Time.deltaTime;
            }
            while (AdNetwork.NoFill && waited < timeOutLoadVideo);
            if (AdNetwork.NoFill)
            {
                listener.UnityVideoLoadFailed();
                yield break;
            }
            readyPlacements.Add(placementId);
            listener.UnityVideoLoaded();
        }

        public bool IsVideoReady(string placementId)
        {
            return readyPlacements.Contains(placementId);
        }

        // The callbacks answer this show; without a finished callback the listener hears it.
        public void ShowVideo(string placementId, Action finished, Action skipped, Action failed)
        {
            if (!readyPlacements.Remove(placementId))
            {
                failed?.Invoke();
                return;
            }
            Console.Error.WriteLine("[ad] Unity Ads video '" + placementId + "' shown");
            AdNetwork.Later(owner, 0, () =>
            {
                Console.Error.WriteLine("[ad] Unity Ads video '" + placementId + "' finished");
                if (finished != null)
                {
                    finished();
                }
                else
                {
                    listener.UnityVideoFinished();
                }
            });
        }
    }
}
