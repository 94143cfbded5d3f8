/*
 * Runs the store screen. On Start it loads the coin total and the remove-ad, comment and telegram
 * flags from DataStorage into static fields, subscribes to ad and purchase events, and fills the
 * price and value labels through LanguageManager. A finished rewarded video, the one-time telegram
 * reward and completed coin purchases all credit coins through addCoin, which updates the static
 * total, saves it and refreshes coinText. Rewards are looked up by button name, so each reward
 * needs a button entry named after its item id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class StoreController : MonoBehaviour {

	public Text coinText;
	/// <summary>
	/// Shared by all instances; it is loaded from DataStorage in Start and saved by addCoin on
	/// every change.
	/// </summary>
	public static int Coin;
    public static bool RemoveAd = false;
    public static bool Comment = false;
    public static bool joinTelegram= false;
    [System.Serializable]
    public class StoreButton {
        public string name;
        public Text priceText;
        public string price;
        public Text valueText;
        public int value;
        public int realValue;
    }

    public List<StoreButton> buttons = new List<StoreButton>();

    public HeliSelector hs;
    public AudioSource coinSfx;
    public Text purchaseDebugUI;

    // Use this for initialization
    void Start () {
        getCoinAndAd();
        AdManager.onVideoAdFinishedEvent += AdManager_OnVideoAdFinishedEvent;
        StoreManager.OnPurchaseFinishedEvent += StoreManager_OnPurchaseFinishedEvent;
		for (int i =0; i < buttons.Count; i++) {
			if (buttons [i].priceText != null) {
				buttons [i].priceText.text = 
					LanguageManager.Translate (buttons [i].price);
			}

			if (buttons [i].valueText != null) {
				buttons [i].valueText.text = 
					LanguageManager.Translate (buttons[i].value.ToString());
			}

		}
	}

    public void checkRemoveAd (Text _text)
    {
        // Shows the in-memory flag followed by the stored int, such as "True1", so the two can be
        // compared.
        _text.text = RemoveAd.ToString() + DataStorage.GetIntData(DataStorage.DataNames.removeAd).ToString();
    }

    void OnDestroy()
    {
        // Unsubscribing keeps the static events from calling a destroyed store. A hidden store stays
        // subscribed, since Start, which subscribes, does not run again when it is shown.
        AdManager.onVideoAdFinishedEvent -= AdManager_OnVideoAdFinishedEvent;
        StoreManager.OnPurchaseFinishedEvent -= StoreManager_OnPurchaseFinishedEvent;
    }

    void AdManager_OnVideoAdFinishedEvent(bool adShown)
    {
        if (adShown)
        {

            // addCoin credits the button's realValue, but the popup shows its value field, so the
            // two numbers shown and credited can differ.
            addCoin(getStoreButton("video"));
            showCoinPopup("video");
        }
        else
        {
            // Reached when the video did not play to its end; a translated message is shown and no
            // coins are given.
            UIManager.ShowCointPopup(LanguageManager.Translate("ﺪﯿﻨﻛ ﺎﺷﺎﻤﺗ ﺎﻬﺘﻧﺍ ﺎﺗ ﺍﺭ ﻮﺋﺪﯾﻭ ﻪﻜﺳ ﺖﻓﺎﯾﺭﺩ ىﺍﺮﺑ"));

        }
    }

    void showCoinPopup(string btnStr)
    {
        int value = getStoreButton(btnStr).value;
        UIManager.ShowCointPopup(value.ToString());
    }

	public void JoinTelegram(){
        NetworkReachability nw = Application.internetReachability;
        // Only carrier data or local network reachability counts as online; NotReachable shows the
        // error popup.
        if (nw == NetworkReachability.ReachableViaCarrierDataNetwork || 
			nw == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            Application.OpenURL("tg://resolve?domain=examplestudio");
            // The static flag and the stored 1 make the coin reward one-time; later taps only open
            // the link.
            if (!joinTelegram) {
                joinTelegram = true;
                DataStorage.SetIntData(DataStorage.DataNames.telegram, 1);
                addCoin(getStoreButton("telegram"));
                showCoinPopup("telegram");
            }
        }
        else
        {
            UIManager.ShowCointPopup(LanguageManager.Translate("ﻪﻜﺒﺷ ﺎﺑ ﻁﺎﺒﺗﺭﺍ ﺭﺩ ﺎﻄﺧ"));
        }
        
	}

    public void showAdVideo()
    {
        if (AdManager.Instance.IsVideoAvailable())
        {
            AdManager.Instance.DisplayVideoAd(true);
        }
        else
        {
            UIManager.ShowCointPopup(LanguageManager.Translate("ﺪﯿﻨﻛ ﺵﻼﺗ ﺍﺪﻌﺑ ﺎﻔﻄﻟ"));   
        }
    }

    private void getCoinAndAd()
	{
        // A stored 1 means set, and any other value reads as false.
        joinTelegram = DataStorage.GetIntData(DataStorage.DataNames.telegram) == 1 ? true : false;
        Comment = DataStorage.GetIntData(DataStorage.DataNames.comment) == 1 ? true : false;
        RemoveAd = DataStorage.GetIntData(DataStorage.DataNames.removeAd) == 1 ? true : false;
        Coin = DataStorage.GetIntData(DataStorage.DataNames.coin);
        coinText.text = Coin.ToString();
    }

    private void StoreManager_OnPurchaseFinishedEvent(PurchaseState state, string itemId)
    {
        // Only the RemoveAd state and the three success states act; restored, deferred, failed and
        // any other states change nothing here.
        switch (state)
        {
            case PurchaseState.RemoveAd:
                finishPurchase(itemId);
                // After finishPurchase applies the item, the remove-ad item is also requested from
                // StoreManager.
                BuyItem("removead");
                break;
            case PurchaseState.Purchased:
            case PurchaseState.PurchaseSuccessful:
            case PurchaseState.PurchaseSuccessfulNoAlarm:
                finishPurchase(itemId);
                break;
            case PurchaseState.Restored:
                break;
            case PurchaseState.Deferred:
                break;
            case PurchaseState.FailedOrCanceled:
                break;
            default:
                break;
        }
    }

    void finishPurchase(string itemId)
    {
        purchaseDebugUI.text = "finish purchase";
        StoreButton sb = getStoreButton(itemId);
        if (itemId.Equals("removead"))
        {
            purchaseDebugUI.text = itemId;
            RemoveAd = true;
            AdManager.Instance.SetShow(false);
            DataStorage.SetIntData(DataStorage.DataNames.removeAd, 1);
        }
        else if (itemId.StartsWith("heli"))
        {
            purchaseDebugUI.text = itemId;
            if (hs != null)
            {
                // Unlocks the craft whose name matches the item id; no coins are credited for this
                // kind of item.
                hs.unlockHeli(itemId);
                // getCurrentHeli needs a craft shown; a start-up restore comes before the hangar opens.
                if (hs.heliIndex >= 0)
                    purchaseDebugUI.text = itemId + " unlock" + hs.getCurrentHeli() + " " + hs.getCurrentHeli().unlocked;
            }
        }
        else
        {
            // Any id that is neither "removead" nor starts with "heli" is treated as a coin pack:
            // it credits coins and also turns ads off, just as the remove-ad item does.
            addCoin(sb);
            RemoveAd = true;
            AdManager.Instance.SetShow(false);
            DataStorage.SetIntData(DataStorage.DataNames.removeAd, 1);
        }
    }

    void  addCoin(StoreButton sb)
    {
        if (coinSfx != null)
        {
            coinSfx.Play();
        }
        // Adds realValue, not the displayed value: a Coin of 100 plus a realValue of 50 saves and
        // shows 150.
        Coin += sb.realValue;
        DataStorage.SetIntData(DataStorage.DataNames.coin, Coin);
        coinText.text = Coin.ToString();
    }

    StoreButton getStoreButton(string _name)
    {
        // Returns the first button whose name equals _name, or null if no button matches.
        return buttons.Find(b => b.name.Equals(_name));
    }

    public void BuyItem(string _item)
    {
        StoreManager.Instance.PurchaseItem(_item);
    }

}
