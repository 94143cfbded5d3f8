/*
 * Holds store identifiers and opens store pages for the portal chosen by the static MyPortal,
 * which AdManager and StoreManager also switch on. The last PortalManager to wake becomes
 * Instance. OpenMoreGames and OpenRatePage build a portal-specific deep link, and OpenFacebookPage
 * opens the configured page.
 */
using UnityEngine;

public class PortalManager : MonoBehaviour {
	
	public static PortalNames MyPortal = PortalNames.Bazaar;

	public string IOSId = "iOS id";
	public string AppleBundleIdentifier = "com.Company.AppleProductName";
	public string PlayBundleIdentifier = "com.Company.PlayProductName";
    public string BazzarBundleIdentifier = "com.Company.BazzarProductName";

	public string iOSDeveloperName = "name";
	public string AndroidPublisherName = "name";
    public string BazaarDeveloperId = "id";

    public int BundleVersionCode = 100;

    public string FacebookPage;

	static PortalManager _reference;
	public static PortalManager Instance{
		get{ return _reference;}
	}

	void Awake()
	{
		_reference = this;
	}

	/// <summary>
	/// Each portal uses its own URL scheme and identifier field: a developer page on Apple, a
	/// publisher search on Play, and an author collection on Bazaar.
	/// </summary>
	public void OpenMoreGames()
  {
    string url = null;
		switch (MyPortal)
		{
			case PortalNames.Apple:
          url = "itms-apps://itunes.com/apps/"+iOSDeveloperName;
				break;
			case PortalNames.Play:
				url = "market://search?q=pub:\""+AndroidPublisherName+"\"";
				break;
			case PortalNames.Bazaar:
          url = "bazaar://collection?slug=by_author&aid="+BazaarDeveloperId;
				break;
			default:
				break;
		}
		Application.OpenURL(url);
	}

	public void OpenRatePage()
	{
		switch (MyPortal)
		{
			case PortalNames.Apple:
				break;
			case PortalNames.Play:
          Application.OpenURL("market://details?id=" + PlayBundleIdentifier);
				break;
			case PortalNames.Bazaar:
      // Bazaar's rate page is opened through an explicit Android intent rather than OpenURL. It
      // uses ACTION_EDIT on the bazaar details URI for the bundle id, is limited by setPackage to
      // one app package, and is started from Unity's current activity.
      AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
      AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
      
      AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
      
      intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_EDIT"));
			
			intentObject.Call<AndroidJavaObject>("setData", uriClass.CallStatic<AndroidJavaObject>("parse","bazaar://details?id="+BazzarBundleIdentifier));
			
			intentObject.Call<AndroidJavaObject>("setPackage", "com.farsitel.bazaar");
			
			AndroidJavaClass eActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = eActivity.GetStatic<AndroidJavaObject>("currentActivity");
			
			currentActivity.Call("startActivity", intentObject);

				break;
			default:
				break;
		}
	}
		
	public void OpenFacebookPage()
	{
		Application.OpenURL(FacebookPage);
	}

}
