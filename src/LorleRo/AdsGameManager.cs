using UnityEngine;

namespace LorleRo {
  public class AdsGameManager : Singleton<AdsGameManager>,
      IOnAdMobAds, IOnUnityAds {
    [Header ("Set TEST")] public bool testAd = false;

    [Space]
    [Header ("AdMob")]
    [Space (10)]
    [SerializeField] private string ADMOB_APP_ID_ANDROID;

    [SerializeField] private string ADMOB_APP_ID_IOS;

    [Space (10)]
    [SerializeField] private string ADMOB_BANNER_ID_ANDROID;

    [SerializeField] private string ADMOB_BANNER_ID_IOS;

    [Space (10)]
    [SerializeField] private string ADMOB_INTERSTITIAL_ID_ADROID;

    [SerializeField] private string ADMOB_INTERSTITIAL_ID_IOS;

    [Space (10)]
    [SerializeField] private string ADMOB_REWARDVIDEO_ID_ADROID;

    [SerializeField] private string ADMOB_REWARDVIDEO_ID_IOS;

    [Header ("Unity")]
    [Space]
    [SerializeField] private string UNITY_GAME_ID_ANDROID;

    [SerializeField] private string UNITY_GAME_ID_IOS;

    public AdSizeBanner adSizeBanner;
    public AdPositionBanner adPositionBanner;
    [Space] public PriorityVideo priorityVideo = PriorityVideo.UnityVideo;
    public int timeOutLoadVideoUnity = 10;

    [Header ("Sau 1 khoảng thời gian nhất định mới được phép show Interstitial, đơn vị tính bằng giây.")]
    public bool autoCountDelayShowInterstitial = false;
    private int _delayTimeForShowInterstitial;
    private float _countTimeDelayShowInterstitial;
    /// <summary>
    /// True means an interstitial may be shown now. It goes false after an interstitial closes, and
    /// Update sets it true again once the delay has passed.
    /// </summary>
    private bool _isDelayShowInterstitial = true;
    private string _messageDebug = "";

    public bool IsDelayShowInterstitial {
      get { return _isDelayShowInterstitial; }
      set { _isDelayShowInterstitial = value; }
    }

    public override void InitInAwake () {
      _delayTimeForShowInterstitial = GameConfigManager.Instance.DelayTimeForShowInterstitial;
      _timeDelayReloadBanner = timeDelayStartReloadBanner;
      _countAutoReloadBanner = 0;
      TAG = name + "\t";
    }

    /// <summary>
    /// chọn loại quảng cáo mà sẽ chạy trong game
    /// </summary>

    private void InitAdsGameManager () {
      string appId = "";
      string gameId = "";
      AdNetwork adParam = new AdNetwork ();
      adParam.nameAdNetwork = "AdMob";
#if UNITY_IOS
      appId = ADMOB_APP_ID_IOS;
      gameId = UNITY_GAME_ID_IOS;
      adParam.banner = ADMOB_BANNER_ID_IOS;
      adParam.interstitial = ADMOB_INTERSTITIAL_ID_IOS;
      adParam.video = ADMOB_REWARDVIDEO_ID_IOS;
#else
      appId = ADMOB_APP_ID_ANDROID;
      gameId = UNITY_GAME_ID_ANDROID;
      adParam.banner = ADMOB_BANNER_ID_ANDROID;
      adParam.interstitial = ADMOB_INTERSTITIAL_ID_ADROID;
      adParam.video = ADMOB_REWARDVIDEO_ID_ADROID;
#endif
      // Both networks are created before the purchase check, because reward videos load either
      // way.
      _adMobAds = new AdMobAds (this, appId, adParam, this);
      _unityAds = new UnityAds (this, gameId, this, timeOutLoadVideoUnity);
    }

    private void Start () {
      // Test ads are forced off unless TestControl enables all tests.
      if (!Singleton<TestControl>.Instance.isTestAll) {
        testAd = false;
      }
      HandleData ();
    }

    private void HandleData () {
      InitAdsGameManager ();
      // Purchase state is read 3 seconds after start. Reward videos load even when ads are
      // removed; only the banner and interstitial are skipped.
      StartCoroutine (Utillib.StartDelay (3f, () => {

        // The first non-consumable key must be the remove-ads product, and the list must not be
        // empty.
        string keyNonConsumableRemoveAds = Singleton<PurchaserManager>.Instance.ListKeyNonConsumable[0];
        // The saved flag keeps ads off even when the store does not report the purchase.
        _removeAds = Singleton<PurchaserManager>.Instance.IsPurchasedProductId (keyNonConsumableRemoveAds) || PlayerPrefsX.GetBool ("KEY_REMOVE_ADS");

        if (!_removeAds) {
          // No banner is loaded until the tutorial is done.
          if (PlayerPrefsX.GetBool ("Tutorial_Done_Key", false)) {
            Debug.LogError (TAG + "KHOA: Start load banner");
            LoadBanner ();
          }
          LoadInterstitial ();
        } else {
          //User đã mua remove ads 
          PlayerPrefsX.SetBool ("KEY_REMOVE_ADS", true);
        }

        LoadVideo ();
      }));
    }
    public bool CanShowAdsLevelUp {

      get {
        //User đã vượt quá level min show ads
        if (LevelManager.Instance.CurrentLevel.Index > GameConfigManager.Instance.LevelAds) {
          return true;
        }
        return false;
      }
    }
    public bool CanShowAdsAfterClaimSpinReward {
      get {
        return true;
      }
    }
    /// <summary>
    /// show banner AdMob
    /// </summary>
    public void ShowBanner () {
      // The banner stays hidden while the tree mover is active. Listeners get the banner height so
      // the layout can make room.
      if (_adMobAds != null && _isLoadBannerDone && !_removeAds && PlantTreeMover.Instance != null && !PlantTreeMover.Instance.isMover) {
        _adMobAds.ShowBanner ();
        GameSetting.isbannerShowed = true;
        EventDispacher<float>.Dispatch ("On_Admob_Show", GetBannerHeight ());
        Debug.LogError (TAG + "Show Banner");
      }
    }

    /// <summary>
    /// hide banner AdMob
    /// </summary>
    public void HideBanner () {
      if (_adMobAds != null && _isLoadBannerDone) {
        _adMobAds.HideBanner ();
        EventDispacher.Dispatch ("On_Admob_Hide");
        GameSetting.isbannerShowed = false;
        Debug.LogError (TAG + "Hide Banner");
      }
    }

    public float GetBannerHeight () {
      if (_adMobAds == null) {
        // Returns 0 before the networks are created.
        return 0;
      }
      return (_adMobAds.GetBannerHeight ());
    }

    /// <summary>
    /// load banner AdMob
    /// </summary>
    public void LoadBanner () {
      if (_removeAds) {
        Debug.LogError (TAG + "LoadBanner : RemoveAds = " + _removeAds);
        return;
      }

      _adMobAds.LoadBanner (adSizeBanner, adPositionBanner);
    }

    /// <summary>
    /// load Interstitial AdMob
    /// </summary>
    private void LoadInterstitial () {
      if (_removeAds) {
        Debug.Log (TAG + "LoadInterstitial removeAds = true");
        return;
      }
      Debug.Log (TAG + "Start LoadInterstitial AdMob");
      _adMobAds.LoadInterstitial ();

    }

    /// <summary>
    /// Every path calls the callback once. It runs right away when ads are removed, when a network
    /// is missing, or when nothing is ready. For AdMob it runs later, from
    /// AdMobOnAdClosedInterstitial.
    /// </summary>
    public void ShowInterstitial (Callback onShowInterstitialCompletedParam) {
      Debug.Log (TAG + "Call ShowInterstitial");
      if (_removeAds) {
        if (onShowInterstitialCompletedParam != null) {
          onShowInterstitialCompletedParam.Invoke ();
        }

        Debug.LogError (TAG + "ShowInterstitial removeAds = " + _removeAds);
        return;
      }

      if (_adMobAds == null || _unityAds == null) {
        if (onShowInterstitialCompletedParam != null) {
          onShowInterstitialCompletedParam.Invoke ();
        }
        Debug.LogError (TAG + "adMobAds = " + _adMobAds);
        Debug.LogError (TAG + "unityAds = " + _unityAds);
        return;
      }

      // Kept in a field so the AdMob close event can call it.
      _onShowInterstitialCompleted = onShowInterstitialCompletedParam;
      if (_adMobAds.IsInterstitialReady ()) {
        _adMobAds.ShowInterstitial ();
      } else if (_unityAds.IsVideoReady ("video")) {
        _unityAds.ShowVideo ("video", () => {
          _onShowInterstitialCompleted?.Invoke ();

          //Reset lại thời gian đếm delay show ads Interstitial
          if (_isDelayShowInterstitial && autoCountDelayShowInterstitial) {
            _isDelayShowInterstitial = false;
          }
        }, () => {
          _onShowInterstitialCompleted?.Invoke ();

          //Reset lại thời gian đếm delay show ads Interstitial
          if (_isDelayShowInterstitial && autoCountDelayShowInterstitial) {
            _isDelayShowInterstitial = false;
          }
        }, () => {
          _onShowInterstitialCompleted?.Invoke ();
        });
      } else {
        _onShowInterstitialCompleted?.Invoke ();
      }
    }

    /// <summary>
    /// Với mỗi lần Show ads Interstitial (RewardwardVideo vẫn được show) thì sẽ bị delay lại 1 thời gian.
    /// </summary>
    /// <param name="onShowInterstitialCompletedParam"></param>
    public void ShowInterstitialWithCheckDelayTime (Callback onShowInterstitialCompletedParam = null) {
      Debug.Log (TAG + "Show ShowInterstitialWithCheckDelayTime");
      // Showing is blocked, but the callback still runs so the caller's flow goes on.
      if (!_isDelayShowInterstitial) {
        Debug.LogError (TAG + "ShowInterstitialWithCheckDelayTime removeAds = " + _removeAds + " \t isDelayShowInterstitial = " + _isDelayShowInterstitial + "\t countTimeDelayShowInterstitial = " + _countTimeDelayShowInterstitial + "\t delayTimeForShowInterstitial = " + _delayTimeForShowInterstitial);
        if (onShowInterstitialCompletedParam != null) {
          onShowInterstitialCompletedParam.Invoke ();
        }

        return;
      }

      // With auto counting off, this method never shows an interstitial.
      if (!autoCountDelayShowInterstitial) {
        Debug.LogError ("ShowInterstitialWithCheckDelayTime autoCountDelayShowInterstitial = " + autoCountDelayShowInterstitial);
        if (onShowInterstitialCompletedParam != null) {
          onShowInterstitialCompletedParam.Invoke ();
        }

        return;
      }

      ShowInterstitial (onShowInterstitialCompletedParam);
    }

    private void LoadVideo () {
      _adMobAds?.LoadVideo ();
      _unityAds?.LoadVideo ("rewardedVideo");
    }

    public void CheckReloadVideo (Callback checkComplete, Callback failed = null) {
      // When no video is ready, the loading UI takes both callbacks and a reload starts.
      if (!IsVideoReady ()) {
        Singleton<ControlLoadingVideo>.Instance.Show (checkComplete, failed);
        LoadVideo ();
      } else {
        checkComplete?.Invoke ();
      }
    }

    /// <summary>
    /// Show video 
    /// </summary>
    /// <param name="onWatchVideoCompleted"></param>
    public void ShowVideo (Callback<bool> onWatchVideoCompleted, Callback onWatchVideoFailed) {
      // The Unity show passes null callbacks, so completion arrives through UnityVideoFinished.
      _onWatchVideoCompleted = onWatchVideoCompleted;
      _onWatchVideoFailed = onWatchVideoFailed;
      if (priorityVideo == PriorityVideo.AdMobVideo) {
        if (_adMobAds.IsVideoReady ()) {
          _adMobAds.ShowVideo ();
          return;
        } else if (_unityAds.IsVideoReady ("rewardedVideo")) {
          _unityAds.ShowVideo ("rewardedVideo", null, null, null);
          return;
        }
      } else if (priorityVideo == PriorityVideo.UnityVideo) {
        if (_unityAds.IsVideoReady ("rewardedVideo")) {
          _unityAds.ShowVideo ("rewardedVideo", null, null, null);
          return;
        } else if (_adMobAds.IsVideoReady ()) {
          _adMobAds.ShowVideo ();
          return;
        }

      }
      // Neither network has a video ready.
      _onWatchVideoFailed?.Invoke ();
    }

    public bool IsVideoReady () {
      if (_adMobAds == null || _unityAds == null) {
        Debug.LogError (TAG + "adMobAds = " + _adMobAds + "\t unityAds = " + _unityAds);
        return false;
      }
      // Ready when either network has a rewarded video.
      return (_adMobAds.IsVideoReady () || _unityAds.IsVideoReady ("rewardedVideo"));
    }

    //=============== Interstitial Ads ===================
    public void AdMobOnAdLoadedInterstitial () {
    }

    public void AdMobOnAdClosedInterstitial () {
      _onShowInterstitialCompleted?.Invoke ();

      //Reset lại thời gian đếm delay show ads Interstitial
      if (_isDelayShowInterstitial && autoCountDelayShowInterstitial) {
        _isDelayShowInterstitial = false;
      }
      // A new interstitial is loaded after each close.
      LoadInterstitial ();
    }

    public void AdMobOnAdFailedToLoadInterstitial () {
      _messageDebug = TAG + "Load Interstitial AdMob failed";
      Debug.LogError (_messageDebug);
    }

    public bool IsInterstitialReady () {
      // Ready when AdMob has an interstitial or Unity has its "video" placement.
      return _adMobAds.IsInterstitialReady () || _unityAds.IsVideoReady ("video");
    }

    #region Unity ADS

    public void UnityVideoLoaded () {
    }

    public void UnityVideoFinished () {

      _onWatchVideoCompleted?.Invoke (true);

      // A new rewarded video is loaded after each finished one.
      _unityAds.LoadVideo ("rewardedVideo");
    }

    public void UnityVideoLoadFailed () {
      _messageDebug = TAG + "Load Video Unity failed";
      Debug.LogError (_messageDebug);
    }

    public void UnityVideoSkipped () {

    }

    #endregion

    #region Banner Ads

    public void AdMobOnAdLoadedBanner () {
      _isLoadBannerDone = true;

      Debug.LogError (TAG + "KHOA: Banner load done!");
      // A banner loaded, so any pending retry is stopped.
      if (_coroutineAutoReloadBanner != null) {
        StopCoroutine (_coroutineAutoReloadBanner);
      }

      // Nothing happens until Bootstrap exists. During the tutorial the loaded banner stays
      // hidden.
      if (Bootstrap.instance != null) {
        if (TutorialManager.instance != null && TutorialManager.instance.TutorialShow) {
          Debug.LogError (TAG + "KHOA: TutorialManager.instance.TutorialShow = " + TutorialManager.instance.TutorialShow);
          _adMobAds.HideBanner ();
        } else if (PlantTreeMover.Instance != null && PlantTreeMover.Instance.isMover) {
          Debug.LogError (TAG + "KHOA: PlantTreeMover.instance.isMover = " + PlantTreeMover.Instance.isMover);
          // While the mover is active, the banner is hidden only if it was not marked as shown.
          if (!GameSetting.isbannerShowed) {
            _adMobAds.HideBanner ();
          }
        } else {
          Debug.LogError (TAG + "KHOA: ---show banner in AdMobOnAdLoadedBanner");
          ShowBanner ();
        }
      }
    }


    public void AdMobOnAdClosedBanner () {
    }

    public void AdMobOnAdFailedToLoadBanner () {
      _messageDebug = TAG + "Load Banner AdMob failed";
      Debug.LogError (_messageDebug);
      if (Utillib.CheckConnection () && _countAutoReloadBanner < maxTimesAutoReloadBanner && !_isLoadBannerDone) {
        _countAutoReloadBanner++;
        // Each retry waits longer than the last. With timeDelayStartReloadBanner = 5, retries come
        // after 5, 10 and 15 seconds. maxTimesAutoReloadBanner caps the count, so at 0 no retry is
        // ever made. Retries only happen while online and before any banner has loaded.
        _coroutineAutoReloadBanner = StartCoroutine (Utillib.StartDelay (_timeDelayReloadBanner, () => {
          _timeDelayReloadBanner += timeDelayStartReloadBanner;
          _messageDebug = TAG + "Start reload banner _timeDelayReloadBanner = " + _timeDelayReloadBanner;
          Debug.LogError (_messageDebug);
          LoadBanner ();
        }));
      }
    }

    #endregion

    private void Update () {

      //Tính toán thời gian delay câu show ads Interstitial
      if (!_isDelayShowInterstitial && autoCountDelayShowInterstitial) {
        _countTimeDelayShowInterstitial += Time.deltaTime;
        if (_countTimeDelayShowInterstitial > _delayTimeForShowInterstitial) {
          _isDelayShowInterstitial = true;
          _countTimeDelayShowInterstitial = 0;
          if (!IsInterstitialReady ()) {
            Debug.LogError (TAG + " Auto reload Interstitial");
            LoadInterstitial ();
          }
        }
      }
    }

    [ContextMenu ("Fake Banner Load")]
    private void FakeBannerLoad () {
      GameSetting.isbannerShowed = true;
      EventDispacher<float>.Dispatch ("On_Admob_Show", GetBannerHeight ());
    }

    [ContextMenu ("Fake Buy Remove Ads")]
    private void FakeBuyRemoveAds () {
      EventDispacher.Dispatch ("Remove_Ads_Done");
    }

    //=============== Video Ads ===================
    public void AdMobVideoLoaded () {
    }

    /// <summary>
    /// isReward is passed on as it is, and a new AdMob video is loaded after every finish.
    /// </summary>
    public void AdMobVideoFinished (bool isReward) {
      if (_onWatchVideoCompleted != null) {
        _onWatchVideoCompleted (isReward);
      } else {
        Debug.Log (TAG + "AdMobOnAdClosedVideo : _videoManageAdsGame = null");
      }
      Debug.Log (TAG + "AdMobOnAdClosedVideo : _videoManageAdsGame = " + _onWatchVideoCompleted);
      _adMobAds.LoadVideo ();
    }

    public void AdMobVideoLoadFailed () {
      _messageDebug = TAG + "Load Video AdMob failed";
      Debug.LogError (_messageDebug);
    }

    public void ClearLog () {
      Debug.ClearDeveloperConsole ();
    }

    /// <summary>
    /// false is ignored, so ads cannot be turned back on here. Interstitials stop through
    /// _removeAds; the banner is removed directly.
    /// </summary>
    public void RemoveAds (bool removeAds) {
      if (!removeAds) {
        return;
      }

      _removeAds = true;
      _adMobAds?.RemoveBanner ();
    }

    private void OnDestroy () {
      // Clears the singleton so Instance does not point to a destroyed object.
      Singleton<AdsGameManager>.Instance = null;
    }

    #region Private parameters

    private string TAG;
    private AdMobAds _adMobAds;
    private UnityAds _unityAds;
    private bool _created;
    private bool _removeAds;

    private Callback _onShowInterstitialCompleted;
    private Callback<bool> _onWatchVideoCompleted;
    private Callback _onWatchVideoFailed;
    private bool _isLoadBannerDone;
    private Coroutine _coroutineAutoReloadBanner;
    private float _timeDelayReloadBanner = 0;

    [Header ("Unit by second.")]
    [SerializeField] private float timeDelayStartReloadBanner = 0;

    [SerializeField] private int maxTimesAutoReloadBanner = 0;
    private int _countAutoReloadBanner = 0;

    #endregion
  }
}
