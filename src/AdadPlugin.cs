/*
 * Wraps an Android advertising plugin reached through Unity's Java bridge. Start initializes it
 * and then requests a banner. Every other call goes through the Java plugin object that
 * Initinalize stores, so Initinalize must run before them. AdListener receives the plugin's banner
 * callbacks.
 */
using UnityEngine;
public class AdadPlugin : MonoBehaviour {
	public static AndroidJavaObject activity;
	public static AndroidJavaClass pluginClass;
	/// <summary>
	/// Static, so initialization happens once per process even with several instances of this
	/// component.
	/// </summary>
	public static bool adadInitialized;
	public static AndroidJavaObject adadUnityObject = null;
	void Awake() {
		Debug.Log("awake");
	}
	// Use this for initialization
	void Start () {
		Debug.Log("start");
		Initinalize();
		CreateBannerAds(new AdListener());
    }
	public void Initinalize() {
		if (!adadInitialized) {
			AndroidJavaClass mainActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			// The Unity player's current activity is handed to the plugin for initialization,
			// banners and interstitials.
			activity = mainActivityClass.GetStatic<AndroidJavaObject>("currentActivity");
			pluginClass = new AndroidJavaClass ("ir.adad.client.AdadUnityPlugin");
			if (pluginClass != null) {
				adadUnityObject = pluginClass.CallStatic<AndroidJavaObject> ("getInstance");  // to get instance of plugin class
				adadUnityObject.Call ("initializeAdad", activity);
				adadInitialized = true;
			}
		}
	}
	public void CreateBannerAds(AdListener listener) {
		// Places the banner horizontally centered at the top of the screen.
		adadUnityObject.Call("createBannerAds", activity, "center", "top", listener);
	}
	public void DisableBannerAds() {
		adadUnityObject.Call("disableBannerAds");
	}
	public void EnableBannerAds() {
		adadUnityObject.Call("enableBannerAds");
	}
	public void PrepareInterstitial() {
		adadUnityObject.Call("prepareInterstitial", new AdManager.InterstitialAdListener());
	}
	public void ShowInterstitial() {
		adadUnityObject.Call("showInterstitial", activity);
	}
}
public class AdListener : AndroidJavaProxy {
	/// <summary>
	/// Java calls on the named interface reach the methods below by matching method name.
	/// </summary>
	public AdListener() : base("ir.adad.client.AdListener") { }
	void onAdLoaded() {
		Debug.Log("Banner ad loaded");
	}
	void onAdFailedToLoad() {
		Debug.Log("Banner ad failed to load");
	}
	void onMessageReceive(string message) {
		Debug.Log("Message recived: " + message);
	}
	void onRemoveAdsRequested() {
		Debug.Log("Banner Ad, remove ads requested");
	}
}
