/*
 * Picks ad providers for the current store portal and routes banner, full-screen and
 * rewarded-video calls to them. On Awake, the reference instance reads PortalManager.MyPortal. It
 * takes that portal's three AdTypes arrays and adds one provider component per entry to its own
 * GameObject, keeping them in arrays whose order is the priority order. Banner calls go to every
 * provider, while full-screen and video display use the first provider reporting an available ad.
 * Video providers report their availability changes back through Instance, which folds them into
 * one flag and raises static events for game code.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TapsellSDK;
public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Raised by CheckAllVideoAdAvailability with the combined flag, and only when it differs from
    /// the last value it stored.
    /// </summary>
    public delegate void onVideoAdAvailabilityChange(bool available);
    public static event onVideoAdAvailabilityChange OnVideoAdAvailabilityChangeEvent;

    /// <summary>
    /// Raised from the Tapsell reward callback; the argument is whether the viewer completed the
    /// ad.
    /// </summary>
    public delegate void VideoAdFinishedEvent(bool adShown);
    public static event VideoAdFinishedEvent onVideoAdFinishedEvent;


    /// <summary>
    /// Per-portal provider lists; only the three arrays matching MyPortal are read in Awake, and an
    /// entry's position in its array sets its priority.
    /// </summary>
    public AdTypes[] AppleBannerAdTypesArr;
    public AdTypes[] AppleFullScreenAdTypesArr;
    public AdTypes[] AppleVideoAdTypesArr;
    public AdTypes[] PlayBannerAdTypesArr;
    public AdTypes[] PlayFullScreenAdTypesArr;
    public AdTypes[] PlayVideoAdTypesArr;
    public AdTypes[] BazaarBannerAdTypesArr;
    public AdTypes[] BazaarFullScreenAdTypesArr;
    public AdTypes[] BazaarVideoAdTypesArr;

    public string AppleAdmobBannerId;
    public string AppleAdmobFullScreenId;

    public string AndroidAdmobBannerId;
    public string AndroidAdmobFullScreenId;
    public string AppleChartboostAppId;
    public string AppleChartboostAppSignature;
    public string AndroidChartboostAppId;
    public string AndroidChartboostAppSignature;

    public string AppleAdcolonyAppId;
    public string AppleAdcolonyZoneId;
    public string AndroidAdcolonyAppId;

    public string PlayAdcolonyZoneId;
    public string BazaarAdcolonyZoneId;

    public string AdplayApplicationID;
    public string AdplayDeveloperID;

    public string TapsellKey;
    public string TapsellZoneId;

    /// <summary>
    /// Read by AdadBanner.CreateBanner to choose the top or bottom screen edge.
    /// </summary>
    public bool BannerOnTop;

  /// <summary>
  /// Passed with TestDevices to the Admob providers' Init.
  /// </summary>
  public bool IsTesting;
  public string[] TestDevices;

  static AdManager _reference = null;
  public static AdManager Instance
  {
    get
    {
      if(_reference == null)
      {
        // Falls back to the AdManager on the prefab held by the scene's ManagersLoader and runs
        // its Awake by hand, so the provider arrays are built even if Instance is read before any
        // AdManager has woken.
        _reference = FindObjectOfType<ManagersLoader>().ManagersPrefab.GetComponent<AdManager>();
                _reference.Awake();
      }
      return _reference;
    }
  }

  void Awake()
  {
    // Only the first instance to wake becomes the reference and builds providers; Instance may have
    // named it just before. Any other copy leaves its arrays null.
    if (_reference == null || _reference == this) 
    {
      _reference = this;
      // Every portal's arrays may be filled in the Inspector, but only the set for the static
      // MyPortal is built; a portal outside these cases builds none.
      switch (PortalManager.MyPortal) 
      {
      case PortalNames.Apple:
				initBannerAds(AppleBannerAdTypesArr);
				initFullScreenAds(AppleFullScreenAdTypesArr);
				initVideoAds(AppleVideoAdTypesArr);
          break;
      case PortalNames.Play:

				initBannerAds(PlayBannerAdTypesArr);
				initFullScreenAds(PlayFullScreenAdTypesArr);
				initVideoAds(PlayVideoAdTypesArr);
        break;
      case PortalNames.Bazaar:

				initBannerAds(BazaarBannerAdTypesArr);
				initFullScreenAds(BazaarFullScreenAdTypesArr);
				initVideoAds(BazaarVideoAdTypesArr);
        break;
      default:
        break;
      }
    }
  }

  BannerAdInterface[] _bannerAdsArr;
  public AdadBanner MyAdadBanner;

	/// <summary>
	/// Adds one component per entry to this GameObject. Admob gets the testing settings, and Adad
	/// is also kept in MyAdadBanner for direct access to its full-screen calls. Types with no
	/// banner case are only logged.
	/// </summary>
	void initBannerAds(AdTypes[] types)
	{
    GameObject adManager = gameObject;
			_bannerAdsArr = new BannerAdInterface[types.Length];

			for (int ind = 0; ind < _bannerAdsArr.Length; ind++) 
			{
				switch (types [ind]) 
				{
				case AdTypes.Admob:
					_bannerAdsArr [ind] = adManager.AddComponent<AdmobBanner> ();
					_bannerAdsArr [ind].Init (IsTesting, TestDevices);
					break;
          case AdTypes.Adad:
          _bannerAdsArr[ind] = adManager.AddComponent<AdadBanner>();
          MyAdadBanner = (AdadBanner)_bannerAdsArr[ind];
          break;
				default:
					Debug.LogError ("shouldn't select this type " + types [ind].ToString());
					break;
				}
			}
	}

  FullScreenAdInterface[] _fullScreenAdsArr;
	void initFullScreenAds(AdTypes[] types)
  {
    GameObject adManager = gameObject;
			_fullScreenAdsArr = new FullScreenAdInterface[types.Length];

			for (int ind = 0; ind < _fullScreenAdsArr.Length; ind++) 
			{
				switch (types [ind]) 
				{
				case AdTypes.Admob:
					_fullScreenAdsArr [ind] = adManager.AddComponent<AdmobFullScreen> ();
					_fullScreenAdsArr [ind].Init (IsTesting, TestDevices);
					break;
				case AdTypes.Chartboost:
					_fullScreenAdsArr [ind] = adManager.AddComponent<ChartboostFullScreen> ();
					// Chartboost receives both platforms' credentials in the order Android id,
					// Android signature, Apple id, Apple signature.
					_fullScreenAdsArr [ind].Init (AndroidChartboostAppId,AndroidChartboostAppSignature,AppleChartboostAppId,AppleChartboostAppSignature);
					break;
				default:
					Debug.LogError ("shouldn't select this type " + types [ind].ToString());
					break;
				}
			}
	}

  VideoAdInterface[] _videoAdsArr;
  void initVideoAds(AdTypes[] types)
  {
    GameObject adManager = gameObject;
			_videoAdsArr = new VideoAdInterface[types.Length];

			for (int ind = 0; ind < _videoAdsArr.Length; ind++) 
			{
				switch (types [ind]) 
				{
				case AdTypes.Tapsell:

					_videoAdsArr [ind] = adManager.AddComponent<TapsellVideo> ();
					// Init takes no arguments here; TapsellVideo does its real setup in its own
					// Start.
					_videoAdsArr [ind].Init ();
					break;
				default:
					Debug.LogError ("shouldn't select this type " + types [ind].ToString()+" or you didn't add this type to video ads");
					break;
				}
			}
    }

	public void CreateBanner()
	{
		// Banners are not prioritized: every provider in the array creates its banner, and SetShow
		// likewise reaches all of them.
		for (int ind = 0; ind < _bannerAdsArr.Length; ind++) 
		{
			_bannerAdsArr [ind].CreateBanner ();
		}
	}
	public void SetShow(bool show)
	{
		for (int ind = 0; ind < _bannerAdsArr.Length; ind++) 
		{
			_bannerAdsArr [ind].SetShow (show);
		}
	}

  /// <summary>
  /// Providers already holding an ad are skipped, so a loaded ad is not requested again.
  /// </summary>
  public void RequestFullScreenAd()
  {
    foreach (FullScreenAdInterface interstitialAd in _fullScreenAdsArr)
      if (!interstitialAd.IsAvailable())
        interstitialAd.Request();
  }
  public bool IsFullScreenAdReady()
  {
    foreach (FullScreenAdInterface interstitialAd in _fullScreenAdsArr)
      if (interstitialAd.IsAvailable())
        return true;
    return false;
  }
  /// <summary>
  /// Shows at most one ad, from the earliest provider in the array that has one; if none is ready,
  /// nothing happens.
  /// </summary>
  public void DisplayFullScreenAd()
  {
    foreach (FullScreenAdInterface interstitialAd in _fullScreenAdsArr)
		if (interstitialAd.IsAvailable())
      {
				interstitialAd.Display();
				return;
      }
  }
    
  public bool IsVideoAvailable()
  {
    foreach (VideoAdInterface videoAd in _videoAdsArr)
      if (videoAd.IsAvailable())
        return true;
    return false;
  }
  /// <summary>
  /// force is passed through to the provider; for Tapsell it disables the back button and skips the
  /// confirmation dialog.
  /// </summary>
  public void DisplayVideoAd (bool force)
  {
    foreach (VideoAdInterface videoAd in _videoAdsArr)
		if (videoAd.IsAvailable())
      {
				videoAd.Display(force);
				return;
			}
  }

	/// <summary>
	/// Starts false, so a check that finds no video raises nothing; the first event fires when some
	/// provider first becomes available.
	/// </summary>
	bool _isVideoAdAvailable;

	public void CheckAllVideoAdAvailability()
	{

		bool available = false;
		foreach (VideoAdInterface videoAd in _videoAdsArr)
			if (videoAd.IsAvailable())
			{
				available = true;break;
			}

		// Example: providers A and B. A becomes available, so true differs from the stored false
		// and the event fires with true. B then becomes available too, the result is still true,
		// and no event fires.
		if(available != _isVideoAdAvailable)
		{
			_isVideoAdAvailable = available;

			if (OnVideoAdAvailabilityChangeEvent != null)
				OnVideoAdAvailabilityChangeEvent(available);
		}
	}

	public interface BannerAdInterface 
	{
		void Init (params object[] args);
		void CreateBanner ();
		void SetShow (bool show);
	}

	public class AdmobBanner : MonoBehaviour, BannerAdInterface
	{
		public void Init (params object[] args){}
		public void CreateBanner (){}
		public void SetShow (bool show){}
		public void Destroy (){}
	}

		/// <summary>
		/// Unity routes calls from the named Java interface to methods of the same name here, so
		/// these names must match the Java listener exactly; they only log.
		/// </summary>
		public class AdListener : AndroidJavaProxy {
		public AdListener() : base("ir.adad.client.AdListener") {}

		void onAdLoaded(){ Debug.Log("Banner ad loaded"); }

		void onAdFailedToLoad(){ Debug.Log("Banner ad failed to load"); }

		void onMessageReceive(String message){ Debug.Log("Message recived: "+message); }

		void onRemoveAdsRequested(){ Debug.Log("Banner Ad, remove ads requested"); }
	}

	public class InterstitialAdListener : AndroidJavaProxy {
		public InterstitialAdListener() : base("ir.adad.client.InterstitialAdListener") {}

		void onAdLoaded(){ Debug.Log("Interstitial ad loaded"); }

		void onAdFailedToLoad(){ Debug.Log("Interstitial ad failed to load"); }

		void onMessageReceive(String message){ Debug.Log("Message recived: "+message); }
		void onRemoveAdsRequested(){ Debug.Log("Interstitial ad, remove Ads requested"); }

		void onInterstitialAdDisplayed(){ Debug.Log("interstitial Ad displayed"); }

		void onInterstitialClosed(){ Debug.Log("interstitial Ad closed"); }
	}

	public class AdadBanner : MonoBehaviour, BannerAdInterface
	{
    /// <summary>
    /// The plugin handle and the activity are static and shared by all AdadBanner instances, while
    /// the initialized flag is kept per instance.
    /// </summary>
    static AndroidJavaObject adadUnityObject = null;
    bool adadInitialized = false;
    public void Init (params object[] args)
    {
    }
    void Start()
    {
        // CreateBanner also initializes lazily, so a banner created before Start still finds the
        // plugin ready.
        if (!adadInitialized)
            initinalize();
    }
    
    static AndroidJavaObject activity;

    /// <summary>
    /// Gets Unity's current Android activity and the plugin singleton, then initializes the plugin
    /// with that activity; every other method here calls through adadUnityObject and needs this to
    /// have run.
    /// </summary>
    void initinalize()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass adadUnityClass = new AndroidJavaClass("ir.adad.client.AdadUnityPlugin");
        adadUnityObject = adadUnityClass.CallStatic<AndroidJavaObject>("getInstance");
        
        adadUnityObject.Call("initializeAdad",activity);
        adadInitialized = true;
        
    }

    public void CreateBanner()
    {
        if (!adadInitialized)
            initinalize();

        // The banner is centered horizontally; the vertical edge comes from BannerOnTop on the
        // AdManager reference.
        adadUnityObject.Call("createBannerAds",activity,"center",AdManager.Instance.BannerOnTop?"top":"bottom",new AdListener());
			
    }

    public void SetShow(bool show)
    {
			// Unlike CreateBanner, this does not initialize first, so it relies on Start or
			// CreateBanner having run.
			adadUnityObject.Call(show?"enableBannerAds":"disableBannerAds");
			
    }

    public void PrepareFullScreenAd()
    {
			// The listener passed here only logs the interstitial's lifecycle callbacks.
			adadUnityObject.Call("prepareInterstitial",new InterstitialAdListener());
    }
    
    public void ShowFullScreenAd()
    {
			adadUnityObject.Call("showInterstitial",activity);
    }


	}




	public interface FullScreenAdInterface 
	{
		void Init (params object[] args);
		void Request ();
		bool IsAvailable ();
		void Display ();
	}

    public class AdmobFullScreen : MonoBehaviour, FullScreenAdInterface
    {
    public void Init (params object[] args){}

    public void Request(){   StartCoroutine(iRequest()); }

	IEnumerator iRequest()
	{	//delay for live update
		yield return new WaitForSeconds (0.5f);
        }
		
        public bool IsAvailable(){
			return false;
		}

        public void Display()
        {
    }
	}

	public class ChartboostFullScreen : MonoBehaviour, FullScreenAdInterface
	{
		public void Init (params object[] args){}
		public void Request(){}
		public bool IsAvailable(){return false;}
		public void Display(){}
	}


	public interface VideoAdInterface 
	{
		void Init (params object[] args);
		bool IsAvailable ();
		void Display (bool force);
	}

    
	public class TapsellVideo : MonoBehaviour, VideoAdInterface
	{
		public void Init (params object[] args){}

			bool isAvailable = false;
		/// <summary>
		/// Initializes Tapsell with the key from AdManager.Instance, routes the reward callback's
		/// completed flag to onVideoAdFinishedEvent, and starts the first ad request with no delay.
		/// </summary>
		void Start ()
		{
			Tapsell.initialize (AdManager.Instance.TapsellKey);
			Tapsell.setRewardListener( (TapsellAdFinishedResult _result)=> {
				onFinished(_result.completed);
			});

			StartCoroutine (iRequestAd ());

		}

	string adId;
	/// <summary>
	/// Each outcome schedules the next step. A filled request marks the ad available and stores its
	/// id, with no further request until Display runs. No ad retries after 30 s, an error after 15
	/// s, and an online-only result after 5 s, each marking the provider unavailable.
	/// </summary>
	IEnumerator iRequestAd(float _delay = 0)
	{
				yield return new WaitForSeconds(_delay);
			Tapsell.requestAd(AdManager.Instance.TapsellZoneId,
						true,
						(TapsellResult _result) => {
				//Ad request has been filled by tapsell. Now if you call tapsell.showAd, you will see the ad
				SetAvailblity(true);
				adId = _result.adId;
			},
						(string _zoneId) => {
				//No ad available for this zone
				StartCoroutine(iRequestAd(30));
				SetAvailblity(false);

			},
						(TapsellError _error) => {
				//Error in ad request.
				StartCoroutine(iRequestAd(15));
				SetAvailblity(false);

			},
						(string _zoneId) => {
				//No ad available for this zone
				StartCoroutine(iRequestAd(30));
				SetAvailblity(false);
			},
						(TapsellResult _result) => {
				//Online ad available
				StartCoroutine(iRequestAd(5));
				SetAvailblity(false);

			});
		}


			/// <summary>
			/// Only real transitions notify AdManager, so repeated unavailable results during
			/// retries raise no events.
			/// </summary>
			void SetAvailblity(bool _available)
			{
				if (isAvailable && !_available)
				{
					isAvailable = false;
					onAvailabilityChange();
				}
				else if (!isAvailable && _available)
				{
					isAvailable = true;
					onAvailabilityChange();
				}
			}


		public bool IsAvailable (){return isAvailable;}

		/// <summary>
		/// Example: force true gives backDisabled true and showDialog false. Whether or not an ad
		/// was shown, the provider then marks itself unavailable and requests a fresh ad at once.
		/// </summary>
		public void Display (bool force){

				if (isAvailable)
				{
					TapsellShowOptions showOptions = new TapsellShowOptions();
					showOptions.backDisabled = force;
					showOptions.immersiveMode = true;
					showOptions.rotationMode = TapsellShowOptions.ROTATION_LOCKED_LANDSCAPE;
					showOptions.showDialog = !force;
					Tapsell.showAd(adId, showOptions);
				}
			SetAvailblity(false);
			StartCoroutine(iRequestAd());
		}

		void onFinished(bool _adShown)
		{
			if (onVideoAdFinishedEvent != null)
				onVideoAdFinishedEvent(_adShown);
		}

		/// <summary>
		/// Goes through Instance so the combined availability over all video providers is
		/// recomputed.
		/// </summary>
		void onAvailabilityChange()
		{
			AdManager.Instance.CheckAllVideoAdAvailability();
		}
	}


	}
