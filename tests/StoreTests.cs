/*
 * Checks purchases, restores, video rewards, ad timing, banner providers and portal links. It uses
 * SoomlaStore's paid and owned flags, Tapsell's availability switches and the record of Android
 * calls that Fresh.Start clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using TapsellSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Fresh;
using Names = DataStorage.DataNames;

public class StoreTests
{
    /// <summary>
    /// Each recorded call carries its full object path, so it is matched by its ending.
    /// </summary>
    static bool Called(string call) => AndroidJavaObject.Calls.Any(c => c.EndsWith(call));

    [Fact]
    public void PurchasesGrantOnlyWhenPaid()
    {
        Fresh.Start();
        // Nothing is paid, so these purchases and the unknown item id grant nothing.
        Fresh.Run("click StoreButton", "click Coin1Button", "click RemoveAdButton", "StoreController.BuyItem nothing");
        Assert.Equal(0, StoreController.Coin);
        Assert.False(StoreController.RemoveAd);

        // The second coin pack adds 2500 coins and also removes ads, which turns banners off.
        SoomlaStore.SetPaid("com.example.heli.coin2");
        Fresh.Run("click Coin2Button");
        Assert.Equal("2500", TextOf("CoinText"));
        Assert.Equal(2500, Saved(Names.coin));
        Assert.True(StoreController.RemoveAd);
        Assert.True(Called("disableBannerAds()"));

        SoomlaStore.SetPaid("com.example.heli.removead");
        // The calls are cleared first so that the next check sees only the call from this
        // purchase.
        AndroidJavaObject.Calls.Clear();
        Fresh.Run("click RemoveAdButton");
        Assert.Equal(1, Saved(Names.removeAd));
        Assert.True(Called("disableBannerAds()"));

        SoomlaStore.SetPaid("com.example.heli.heli3");
        // The third helicopter, paid through the market, is granted without spending coins, so the
        // balance stays at 2500.
        Fresh.Run("click StoreBackButton", "click HangarButton", "click NextHeliButton", "click NextHeliButton", "click BuyButton", "click ConfirmButton");
        Assert.Equal(1, Saved("Heli3"));
        Assert.True(Shown("ChooseButton"));
        Assert.Equal(2500, StoreController.Coin);
    }

    [Fact]
    public void RestoreGrantsOwnedItemsThenOneSummary()
    {
        var states = new List<PurchaseState>();
        StoreManager.PurchaseFinishedEvent record = (state, item) => states.Add(state);
        // The event is static, so the handler is removed in finally to keep it out of later tests.
        StoreManager.OnPurchaseFinishedEvent += record;
        try
        {
            Fresh.Start(() => { SoomlaStore.SetOwned("com.example.heli.removead"); SoomlaStore.SetOwned("com.example.heli.heli3"); });
            Fresh.Run("wait 0.1");
            // Each owned item is granted with a silent success, and then one RestoreSuccessful
            // closes the restore.
            Assert.Equal(new[] { PurchaseState.PurchaseSuccessfulNoAlarm, PurchaseState.PurchaseSuccessfulNoAlarm, PurchaseState.RestoreSuccessful }, states);
            Assert.True(StoreController.RemoveAd);
            Assert.Equal(1, Saved(Names.removeAd));
            Assert.Equal(1, Saved("Heli3"));
        }
        finally { StoreManager.OnPurchaseFinishedEvent -= record; }
    }

    [Fact]
    public void VideoAdRewardsOnlyAWatchedAd()
    {
        var flips = new List<bool>();
        AdManager.onVideoAdAvailabilityChange record = flips.Add;
        AdManager.OnVideoAdAvailabilityChangeEvent += record;
        try
        {
            Fresh.Start();
            Fresh.Run("click StoreButton", "wait 0.1");
            Assert.Equal("tapsell-key-heli", Tapsell.AppKey);
            Assert.Equal("zone-rewarded-coins", Tapsell.RequestedZones.Last());
            GameObject store = GameObject.Find("StoreController");
            // Turning the store object off and on runs its OnDisable and OnEnable again before the
            // video is shown.
            store.SetActive(false);
            store.SetActive(true);
            // A watched video pays 50 coins. Availability goes true, then false when the ad is
            // shown, then true again once the popup closes.
            Fresh.Run("click VideoButton");
            Assert.Equal(50, Saved(Names.coin));
            Assert.Equal("50", TextOf("CoinPopupText"));
            Fresh.Run("click CloseCoinPopupButton", "wait 0.1");
            Assert.Equal(new[] { true, false, true }, flips);

            // Closing the ad early pays nothing and shows a message. With no ad available, another
            // message shows and availability drops again.
            Tapsell.ViewerClosesEarly = true;
            Fresh.Run("click VideoButton");
            Assert.Equal("ﺪﯿﻨﻛ ﺎﺷﺎﻤﺗ ﺎﻬﺘﻧﺍ ﺎﺗ ﺍﺭ ﻮﺋﺪﯾﻭ ﻪﻜﺳ ﺖﻓﺎﯾﺭﺩ ىﺍﺮﺑ", TextOf("CoinPopupText"));
            Tapsell.AdsAvailable = false;
            Fresh.Run("click CloseCoinPopupButton", "wait 0.1", "click VideoButton");
            Assert.Equal("ﺪﯿﻨﻛ ﺵﻼﺗ ﺍﺪﻌﺑ ﺎﻔﻄﻟ", TextOf("CoinPopupText"));
            Assert.Equal(50, StoreController.Coin);
            Assert.Equal(new[] { true, false, true, false }, flips);
        }
        finally { AdManager.OnVideoAdAvailabilityChangeEvent -= record; }
    }

    [Fact]
    public void MissionShowsAVideoEvery360SecondsUnlessAdsRemoved()
    {
        // The last ad time is stamped 400 seconds back, old enough that the first checkAdShow
        // requests a video and stamps the current time. A second check 0.1 seconds later requests
        // nothing.
        Fresh.Start(() => DataStorage.SetStringData(Names.lastAdShown, (DateTime.Now.Ticks - 400 * TimeSpan.TicksPerSecond).ToString()));
        Fresh.Run("UIManager.changeUIStat mission", "click 1", "wait 0.5");
        int requests = Tapsell.RequestedZones.Count;
        Fresh.Run("MissionController.checkAdShow");
        Assert.Equal(requests + 1, Tapsell.RequestedZones.Count);
        long shown = long.Parse(DataStorage.GetStringData(Names.lastAdShown));
        Assert.True(DateTime.Now.Ticks - shown < 60 * TimeSpan.TicksPerSecond);
        Fresh.Run("wait 0.1", "MissionController.checkAdShow");
        Assert.Equal(requests + 1, Tapsell.RequestedZones.Count);

        // With RemoveAd set, even the oldest stamp, 0, brings no ad and stays unchanged.
        DataStorage.SetStringData(Names.lastAdShown, "0");
        StoreController.RemoveAd = true;
        Fresh.Run("MissionController.checkAdShow");
        Assert.Equal("0", DataStorage.GetStringData(Names.lastAdShown));
    }

    [Fact]
    public void BannerAndFullScreenAdsGoThroughTheirProviders()
    {
        Fresh.Start();
        // Start issues exactly these Android calls: fetch the activity, get Adad's instance,
        // initialise it, and create a banner at the top centre.
        Assert.Equal(new[]
        {
            "com.unity3d.player.UnityPlayer.currentActivity",
            "ir.adad.client.AdadUnityPlugin.getInstance()",
            "ir.adad.client.AdadUnityPlugin.getInstance.initializeAdad(com.unity3d.player.UnityPlayer.currentActivity)",
            "ir.adad.client.AdadUnityPlugin.getInstance.createBannerAds(com.unity3d.player.UnityPlayer.currentActivity, \"center\", \"top\", ir.adad.client.AdListener)",
        }, AndroidJavaObject.Calls);
        AdManager.Instance.SetShow(true);
        Assert.True(Called("enableBannerAds()"));
        AdManager.Instance.RequestFullScreenAd();
        Assert.False(AdManager.Instance.IsFullScreenAdReady());
        AdManager.Instance.DisplayFullScreenAd();

        AndroidJavaObject.Calls.Clear();
        // Each AdadPlugin command reaches the plugin as its own Android call.
        Fresh.Run("AdadPlugin.Initinalize", "AdadPlugin.PrepareInterstitial", "AdadPlugin.ShowInterstitial", "AdadPlugin.EnableBannerAds");
        Assert.True(Called("prepareInterstitial(ir.adad.client.InterstitialAdListener)"));
        Assert.True(Called("showInterstitial(com.unity3d.player.UnityPlayer.currentActivity)"));
        Assert.True(Called("enableBannerAds()"));

        // With removeAd saved before boot, no banner is created and no error is logged.
        Fresh.Start(() => { DataStorage.Init(); DataStorage.SetIntData(Names.removeAd, 1); });
        Assert.DoesNotContain(AndroidJavaObject.Calls, c => c.Contains("createBannerAds"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PortalLinksRateAndTelegramReward()
    {
        Fresh.Start();
        // The more-games and Facebook buttons open URLs. Rate goes through an Android intent
        // limited to the Bazaar package and saves both comment and rateIt as 1.
        Fresh.Run("click MoreGamesButton", "click FacebookButton", "click RateButton");
        Assert.Equal(new[] { "bazaar://collection?slug=by_author&aid=example-studio", "https://facebook.example/heli" }, Application.OpenedUrls);
        Assert.True(Called("android.net.Uri.parse(\"bazaar://details?id=com.example.heli\")"));
        Assert.True(Called("setPackage(\"com.farsitel.bazaar\")"));
        Assert.True(Called("currentActivity.startActivity(android.content.Intent)"));
        Assert.Equal(1, Saved(Names.comment));
        Assert.Equal(1, Saved(Names.rateIt));

        // The Telegram reward is paid only once: a second click opens the link again, but coins
        // stay at 100.
        Fresh.Run("click StoreButton", "click TelegramButton", "click CloseCoinPopupButton", "click TelegramButton");
        Assert.Equal("tg://resolve?domain=examplestudio", Application.OpenedUrls.Last());
        Assert.Equal(100, Saved(Names.coin));
        Assert.Equal(1, Saved(Names.telegram));
        // Without a network, the click shows a message and pays nothing.
        Application.internetReachability = NetworkReachability.NotReachable;
        Fresh.Run("click TelegramButton");
        Assert.Equal("ﻪﻜﺒﺷ ﺎﺑ ﻁﺎﺒﺗﺭﺍ ﺭﺩ ﺎﻄﺧ", TextOf("CoinPopupText"));
        Assert.Equal(100, StoreController.Coin);
    }
}
