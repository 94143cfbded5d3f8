/*
 * Drives the game's menu screens, fuel bar, coin spending and purchase confirmations from one
 * scene component. Static entry points find the scene's instance lazily and forward to it, so
 * other code can call them without holding a reference. Screens are tracked in a list used as a
 * stack: changeUI replaces the top screen, pushUI layers a popup over it, and popUI hides the top.
 * Purchases run in two steps through setConfirmStat: a call with an item name shows its price and
 * records it, then a "confirm" call charges coins through checkPrice and applies the recorded
 * purchase.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Persia;
using Skill.Framework.Text;

public class UIManager : MonoBehaviour {

	/// <summary>
	/// Cached scene instance, filled on first use by getInst.
	/// </summary>
	private static UIManager inst;

	public enum ConfirmStat{none,confirm,mobility,armor,damage,heli,toFuel};
	public ConfirmStat confirmStat=ConfirmStat.none;

	public enum MenuStat{main,store,confirm,mission,heli};
	public MenuStat menuStat;

	/// <summary>
	/// Shown screens in order; the last element is the top that changeUI and popUI remove.
	/// </summary>
	private List<GameObject> popedUI=new List<GameObject>();

	// uis
	public GameObject mainUI;
	public GameObject storeUI;
	public GameObject rateUI;
	public GameObject fuelUI;
	public GameObject confirmUI;
	public GameObject missionUI;
	public GameObject heliUI;
	public GameObject coinPopup;
	public GameObject fuelPopup;
	public Text coinForPurchaseText;
	public Text coinPopupText;
	public HeliSelector hs;
	public RectTransform fuelT;
	public Text coinText;
	/// <summary>
	/// Static, so it keeps its value across scene loads in one run and the logo shows only once.
	/// </summary>
	public static bool ShowLogo=true;

	private GameObject lastUI;
	public GameObject logoUI;
	public StoreController st;
	public int FuelCount;

	/// <summary>
	/// Searches the scene only while the cache is empty; if no UIManager exists, the static callers
	/// fail on the null instance.
	/// </summary>
	private static void getInst(){
		if (inst == null) {
			inst = FindObjectOfType<UIManager> ();
		}
	}

	void Start () {
		getInst ();
		if (logoUI != null && ShowLogo) {
			logoUI.SetActive (true);
			ShowLogo = false;
		}
		// The banner is created only when neither the store flag nor the saved removeAd value
		// marks ads as removed.
		if(!StoreController.RemoveAd && DataStorage.GetIntData(DataStorage.DataNames.removeAd )<=0)
			AdManager.Instance.CreateBanner ();
		if(DataStorage.GetIntData(DataStorage.DataNames.inited )==0)
			DataStorage.Init ();

		changeUI (mainUI);
		UpdateFuel ();
	}

	public static void SetConfirmStat(ConfirmStat _stat){
		getInst ();
		inst.confirmStat = _stat;
	}

	public static void UpdateFuel(){
		getInst ();
		if (inst.fuelT != null) {
			// Fuel is drawn on a MaxFuel (15) scale over 150 width; 10 fuel gives width 100.
			inst.fuelT.sizeDelta = new Vector2 ((float)FuelDispenser.Fuel / FuelDispenser.MaxFuel * 150f, inst.fuelT.sizeDelta.y);
			// Toggling the object off and on after resizing re-runs its disable and enable
			// handlers.
			inst.fuelT.gameObject.SetActive (false);
			inst.fuelT.gameObject.SetActive (true);
		}
	}

	public static void UseFuel(){
		FuelDispenser.UseFuel (1);
		UpdateFuel ();
	}

	public static void ShowCointPopup(string _str){
		getInst ();
		inst.pushUI (inst.coinPopup);
		inst.coinPopupText.text = _str;
	}

	public static void ShowFuelPopup(){
		getInst ();
		inst.pushUI (inst.fuelPopup);
	}

	public void showMoreGames(){
		PortalManager.Instance.OpenMoreGames ();
	}

	public void addComment(){
		PortalManager.Instance.OpenRatePage ();
		DataStorage.SetIntData (DataStorage.DataNames.comment, 1);
		DataStorage.SetIntData (DataStorage.DataNames.rateIt, 1);
	}

	public static void ChangeUIDStat(string _st){
		getInst ();
		inst.changeUIStat (_st);
	}

	public void changeUIStat(string _stat){
		// Enum.Parse is case-sensitive and throws for names outside MenuStat.
		MenuStat stat=parseEnum(_stat);
		switch (stat) {
		case(MenuStat.main):
			changeUI (mainUI);
			break;
		case(MenuStat.store):
			changeUI (storeUI);
			break;
		// A confirm request leaves the current screen unchanged.
		case(MenuStat.confirm):
			break;
		case(MenuStat.mission):
			changeUI (missionUI);
			break;
		case(MenuStat.heli):
			changeUI (heliUI);
			break;
		}
	}

	/// <summary>
	/// With an empty stack nothing is hidden and the screen is simply added.
	/// </summary>
	private void changeUI(GameObject _ui){
		if (popedUI.Count > 0) {
			popedUI [popedUI.Count - 1].SetActive (false);
			popedUI.RemoveAt (popedUI.Count - 1);
		}
		_ui.SetActive (true);
		popedUI.Add (_ui);
	}

	public void pushUI(GameObject _ui){
		_ui.SetActive (true);
		popedUI.Add (_ui);
	}

	/// <summary>
	/// Hides the given object and then the top of the stack, which need not be the same object.
	/// </summary>
	public void popUI(GameObject _ui){
		_ui.SetActive (false);
		if (popedUI.Count > 0) {
			popedUI [popedUI.Count - 1].SetActive (false);
			popedUI.RemoveAt (popedUI.Count - 1);
		}
	}


	// events

	public void checkStoreNeeded(){
		if(storeNeeded)
			pushUI (storeUI);
	}

	public void checkFuelNeeded(){
		if (checkFuel ())
			pushUI (fuelUI);
	}

	public void freezGame(){
		MissionController.Paused=true;
		Time.timeScale = 0f;
	}

	public void unPause(){
		MissionController.Paused = false;
	}

	public void unfreezGame(){
		Time.timeScale = 1f;
	}

	private bool checkFuel(){
		// True only when Fuel is zero or below; the result is also kept in fuelNeeded.
		return fuelNeeded=FuelDispenser.Fuel>0?false:true;
	}

	/// <summary>
	/// Subtracts with no floor, so callers check the balance first through checkPrice.
	/// </summary>
	public void UseCoin(int _count){
		StoreController.Coin -= _count;
		DataStorage.SetIntData (DataStorage.DataNames.coin,StoreController.Coin);
		coinText.text = StoreController.Coin.ToString ();
	}

	bool fuelNeeded;
	bool storeNeeded;

	/// <summary>
	/// With 50 coins, a price of 80 flags the store and returns false; a price of 30 leaves 20
	/// coins, saved and shown.
	/// </summary>
	public static bool checkPrice(int _price){
		getInst ();
		if (StoreController.Coin < _price) {
			inst.storeNeeded = true;
			ShowCointPopup (LanguageManager.Translate("ﺪﯾﺭﺍﺪﻧ ﯽﻓﺎﻛ ﻪﻜﺳ"));
			inst.confirmStat = UIManager.ConfirmStat.none;
			return false;
		}

		inst.UseCoin (_price);
		return true;

	}

	public void setConfirmStat(string _stat){
		ConfirmStat stat=parseConfirmEnum(_stat);
		switch (stat) {
		case(ConfirmStat.confirm):
			storeNeeded = false;
			if (confirmStat == ConfirmStat.mobility) {
				int mPrice = hs.getCurrentHeliUpgradePrice (ConfirmStat.mobility);
				if (checkPrice (mPrice)) {
					hs.upgradeMobility ();
					break;
				}
			} else if (confirmStat == ConfirmStat.armor) {
				int aPrice = hs.getCurrentHeliUpgradePrice (ConfirmStat.armor);
				if (checkPrice (aPrice)) {
					hs.upgradeArmor ();
					break;
				}
			} else if (confirmStat == ConfirmStat.damage) {
				int dPrice = hs.getCurrentHeliUpgradePrice (ConfirmStat.damage);
				if (checkPrice (dPrice)) {
					hs.upgradeDamage ();
					break;
				}
			} else if (confirmStat == ConfirmStat.heli) {
				// Soft-currency helicopters are paid in coins; the rest go to the store's purchase
				// by id.
				if (hs.getCurrentHeli ().bySoftCurrency) {
					if (checkPrice (hs.GetHeliPrice ())) {
						hs.unlockHeli ();
						changeUIStat ("mission");
					}
				} else {
					if (st != null) {
						st.BuyItem (hs.getCurrentHeli().purchaseId);

					}
				}
			}
			break;
		case(ConfirmStat.mobility):
			int mPri = hs.getCurrentHeliUpgradePrice (ConfirmStat.mobility);
			coinForPurchaseText.text = mPri.ToString ();
			break;
		case(ConfirmStat.armor):
			int aPri = hs.getCurrentHeliUpgradePrice (ConfirmStat.armor);
			coinForPurchaseText.text = aPri.ToString ();
			break;
		case(ConfirmStat.damage):
			int dPri = hs.getCurrentHeliUpgradePrice (ConfirmStat.damage);
			coinForPurchaseText.text = dPri.ToString ();
			break;
		}
		// Always stores the parsed name, so after a confirm call confirmStat reads confirm,
		// replacing any value set during the switch.
		confirmStat = parseConfirmEnum (_stat);
	}

	public	void exitApp(){
		Application.Quit ();
	}

	private MenuStat parseEnum(string _stat){
		return (MenuStat)System.Enum.Parse(typeof(MenuStat),_stat);
	}
	private ConfirmStat parseConfirmEnum(string _stat){
		return (ConfirmStat)System.Enum.Parse(typeof(ConfirmStat),_stat);
	}

	public void PlayAudio(AudioClip _clip){
		AudioSource audio = GetComponent<AudioSource> ();
		if (audio != null) {
			audio.clip = _clip;
			// PlayOneShot is given the clip directly.
			audio.PlayOneShot (_clip);
		}
	}
}
