/*
 * Drives the menu through Fresh and checks what the screens show and what lands in saved data. The
 * tests cover fuel refill and purchase, the screen stack and pausing, the hangar carousel and its
 * purchases, mission pages and locks, the tutorial and rate prompt, and translation. Saves builds
 * the callback that Fresh.Start runs before boot, so each test begins from chosen saved values.
 */
using System;
using Skill.Framework.Text;
using Soomla.Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Fresh;
using Names = DataStorage.DataNames;

public class MenuTests
{

    /// <summary>
    /// Returns the callback rather than running it. It can be passed straight to Fresh.Start, or
    /// called inside a larger callback as the first test does.
    /// </summary>
    static Action Saves(params (object key, int value)[] values) => () =>
    {
        DataStorage.Init();
        foreach (var (key, value) in values) DataStorage.SetIntData(key, value);
    };

    [Fact]
    public void FuelRefillsOverTimeIsBoughtAndSpent()
    {
        Fresh.Start(() =>
        {
            Saves((Names.fuel, 10), (Names.coin, 1100))();
            // The last charge time is stamped 400 seconds back so that boot counts the elapsed
            // refill time. Fuel rises from 10 to 12 on start, as the next two asserts show.
            DataStorage.SetStringData(Names.lastFuelChargeTime, (DateTime.Now.Ticks - 400 * TimeSpan.TicksPerSecond).ToString());
        });
        Assert.Equal(12, FuelDispenser.Fuel);
        Assert.Equal(12, Saved(Names.fuel));
        Fresh.Run("wait 1.5");
        // A range is used because the countdown depends on how the 1.5 second wait falls across
        // frames.
        Assert.InRange(int.Parse(TextOf("FuelCounter")), 177, 179);
        // Buying one unit takes fuel from 12 to 13 and coins from 1100 to 900, so one unit costs
        // 200.
        Fresh.Run("click FuelButton", "click AddFuelButton");
        Assert.Equal(13, Saved(Names.fuel));
        Assert.Equal("900", TextOf("CoinText"));
        Assert.Equal(130, ((RectTransform)GameObject.Find("FuelBar").transform).sizeDelta.x, 1);
        // With 900 coins the full tank is not bought: fuel and coins stay as they were and the
        // popup shows a message instead.
        Fresh.Run("click FullTankButton");
        Assert.Equal(13, FuelDispenser.Fuel);
        Assert.Equal(900, Saved(Names.coin));
        Assert.Equal("ﺪﯾﺭﺍﺪﻧ ﯽﻓﺎﻛ ﻪﻜﺳ", TextOf("CoinPopupText"));
        // Starting a mission spends one unit of fuel, so 13 becomes 12.
        Fresh.Run("UIManager.changeUIStat mission", "click 1", "wait 0.1");
        Assert.Equal(12, Saved(Names.fuel));
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);

        // With no last charge time saved, fuel 10 still rises by one within 1.5 seconds.
        Fresh.Start(Saves((Names.fuel, 10)));
        Fresh.Run("wait 1.5");
        Assert.Equal(11, Saved(Names.fuel));
    }

    [Fact]
    public void ScreensChangePushPopFreezeAndExit()
    {
        Fresh.Start(Saves((Names.fuel, 0)));
        Assert.True(Shown("logoUI"));
        foreach (string screen in new[] { "store", "mission", "heli", "main" })
        {
            Fresh.Run("UIManager.changeUIStat " + screen);
            Assert.True(Shown(screen + "UI"));
            // After each change exactly one of the four main screens is shown.
            Assert.Single(new[] { "mainUI", "storeUI", "missionUI", "heliUI" }, n => Shown(n));
        }
        Fresh.Run("click FuelButton");
        Assert.True(Shown("fuelUI") && Shown("mainUI"));
        // With fuel at 0, checkFuelNeeded reopens the fuel screen that was just closed.
        Fresh.Run("click CloseFuelButton", "UIManager.checkFuelNeeded");
        Assert.True(Shown("fuelUI"));
        Fresh.Run("UIManager.popUI fuelUI");
        Fresh.Run("UIManager.changeUIStat mission", "click 1");
        Assert.True(Shown("fuelPopup"));
        Fresh.Run("UIManager.freezGame");
        Assert.True(Time.timeScale == 0 && MissionController.Paused);
        Fresh.Run("UIManager.unfreezGame", "UIManager.unPause");
        Assert.True(Time.timeScale == 1 && !MissionController.Paused);
        AudioClip clip = new AudioClip { name = "click" };
        Fresh.Find<UIManager>("UIManager").PlayAudio(clip);
        Assert.True(Fresh.Find<AudioSource>("UIManager").isPlaying);
        Fresh.Run("UIManager.exitApp");
        Assert.True(Application.QuitRequested);

        // The logo goes after 3 seconds, and reloading scene 0 does not bring it back. Fresh.Start
        // is where UIManager.ShowLogo is set to true again.
        Fresh.Run("wait 3");
        Assert.False(Shown("logoUI"));
        SceneManager.LoadScene(0);
        Fresh.Run("wait 0.5");
        Assert.False(Shown("logoUI"));
    }

    [Fact]
    public void HangarOpensOnSavedHeliAndMovesTheCarousel()
    {
        // lastHeli 1 opens the hangar on the second helicopter. Armor level 5 saved for Heli2
        // hides its ArmorButton.
        Fresh.Start(Saves((Names.lastHeli, 1), ("Heli2" + GameManager.HeliFields.armore, 5)));
        Fresh.Run("click HangarButton", "wait 2");
        Transform hangar = GameObject.Find("Hangar").transform;
        // Carousel slots sit 6 units apart: child 3 is one slot to the left at -6 and child 4 is
        // centred.
        Assert.Equal(-6, hangar.GetChild(3).position.x, 1);
        Assert.InRange(hangar.GetChild(4).position.x, -0.2f, 0.2f);
        Assert.True(Shown("PrevHeliButton") && Shown("NextHeliButton") && Shown("BuyButton") && !Shown("ChooseButton"));
        Assert.Equal("1000", TextOf("PriceText"));
        // The armor bar width is 200 * 150 / 450, about 66.7.
        Assert.Equal(200 * 150 / 450f, ((RectTransform)GameObject.Find("ArmorBar").transform).sizeDelta.x, 1);
        Assert.False(Shown("ArmorButton"));
        Assert.Same(MissionController.heli, GameObject.Find("HeliSelector").GetComponent<HeliSelector>().moves[1].heliRef);

        Fresh.Run("click NextHeliButton", "wait 2");
        Assert.False(Shown("NextHeliButton"));
        Assert.InRange(hangar.GetChild(5).position.x, -0.2f, 0.2f);
        Assert.Equal(-6, hangar.GetChild(4).position.x, 1);
        Assert.Equal("Toman 30000", TextOf("PriceText"));
        // Two steps back from the third helicopter reach the first one. It shows ChooseButton
        // rather than BuyButton, and lastHeli is saved as 0.
        Fresh.Run("click PrevHeliButton", "click PrevHeliButton", "wait 2");
        Assert.False(Shown("PrevHeliButton"));
        Assert.True(Shown("ChooseButton"));
        Assert.Equal(0, Saved(Names.lastHeli));
    }

    [Fact]
    public void UpgradesAndCoinUnlocksArePaidAndSaved()
    {
        Fresh.Start(Saves((Names.coin, 2000)));
        Fresh.Run("click HangarButton", "click MobilityButton");
        Assert.Equal("20", TextOf("CoinForPurchaseText"));
        // The five levels cost 20, 40, 60, 80 and 100, which is 300 in all and leaves 1700 of the
        // 2000.
        for (int level = 1; level <= 5; level++)
        {
            Fresh.Run("click MobilityButton", "click ConfirmButton");
            Assert.Equal(level, Saved("Heli1" + GameManager.HeliFields.mobility));
        }
        Assert.Equal(2000 - 20 - 40 - 60 - 80 - 100, StoreController.Coin);
        Assert.False(Shown("MobilityButton"));

        // Buying the second helicopter for 1000 of the 1700 leaves 700 and moves to the mission
        // screen.
        Fresh.Run("click NextHeliButton", "click BuyButton", "click ConfirmButton");
        Assert.Equal(1, Saved("Heli2"));
        Assert.Equal(700, Saved(Names.coin));
        Assert.True(Shown("missionUI"));

        Fresh.Run("click HangarButton", "click NextHeliButton", "click DamageButton");
        // UseCoin(700) spends every coin left, so the damage upgrade cannot be paid. The coin
        // popup and the store open, and the level stays 0.
        Fresh.Find<UIManager>("UIManager").UseCoin(700);
        Fresh.Run("click ConfirmButton");
        Assert.True(Shown("coinPopup") && Shown("storeUI"));
        Assert.Equal(0, Saved("Heli2" + GameManager.HeliFields.damage));

        // The third helicopter is bought through the market, not with coins. Since it is unpaid in
        // SoomlaStore, the purchase is cancelled with its id and nothing is saved.
        string asked = null;
        StoreEvents.OnMarketPurchaseCancelled += item => asked = item.ItemId;
        Fresh.Run("click NextHeliButton", "click BuyButton", "click ConfirmButton");
        Assert.Equal("heli3", asked);
        Assert.Equal(0, Saved("Heli3"));
    }

    [Fact]
    public void MissionSelectPagesLocksBossAndStart()
    {
        Fresh.Start(Saves((Names.lastMission, 3)));
        Fresh.Run("UIManager.changeUIStat mission");
        // With lastMission 3, the fourth button (child 3) has its lock hidden and the fifth button
        // shows its lock.
        Transform page = GameObject.Find("Packs").transform.GetChild(0);
        Assert.Equal(21, page.childCount);
        Assert.False(page.GetChild(3).GetChild(1).gameObject.activeSelf);
        Assert.True(page.GetChild(4).GetChild(1).gameObject.activeSelf);
        Assert.False(page.GetChild(4).GetChild(0).gameObject.activeSelf);
        Assert.Equal(Color.red.r, page.GetChild(6).GetChild(0).GetComponent<Text>().color.r);
        Assert.False(Shown("PrevPackButton"));
        // Button 8 is locked, so clicking it only puts a message in the coin popup.
        Fresh.Run("click 8");
        Assert.Equal("! ﺪﺷﺎﺑ ﻩﺪﺷ ﺯﺎﺑ ﺪﯾﺎﺑ ﻞﺒﻗ ﻪﻠﺣﺮﻣ", TextOf("CoinPopupText"));

        // The second pack is the last one, so NextPackButton hides. Its first button reads 22,
        // which is 21 * 1 + 1.
        Fresh.Run("click NextPackButton");
        Assert.False(Shown("NextPackButton"));
        Assert.True(Shown("PrevPackButton"));
        Assert.Equal(1, Saved(Names.lastMissionPack));
        Assert.Equal("22", GameObject.Find("Packs").transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text);
        // Mission 2 sets missionIndex 1 and spends one unit of fuel, leaving 14.
        Fresh.Run("click PrevPackButton", "click 2", "wait 0.1");
        Assert.Equal(14, Saved(Names.fuel));
        Assert.Equal(1, MissionController.missionIndex);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TutorialOnFirstPlayThenRatePromptOnce()
    {
        Fresh.Start();
        Fresh.Run("click PlayButton", "wait 0.1");
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Saved(Names.tutorial));
        // Back in the menu, the rate prompt appears within 3.5 seconds and is recorded in rateIt.
        // After a reload it does not show again.
        Fresh.Run("MissionController.backToMainMenu", "wait 3.5");
        Assert.True(Shown("rateUI"));
        Assert.Equal(1, Saved(Names.rateIt));
        Fresh.Run("click LaterButton", "click PlayButton", "wait 0.1");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        SceneManager.LoadScene(0);
        Fresh.Run("wait 3.5");
        Assert.False(Shown("rateUI"));
    }

    [Fact]
    public void TranslationFromTheDictionaryResource()
    {
        Fresh.Start();
        // The dictionary is an asset loaded from Resources, not a scene object, so its language
        // setting is shared by every test.
        LanguageManager dictionary = Resources.Load<LanguageManager>("Dictionary");
        Assert.Null(UnityEngine.Object.FindObjectOfType<LanguageManager>());
        Text play = GameObject.Find("PlayButton").GetComponentsInChildren<Text>()[0];
        Assert.Equal(Persian.Convert("بازی"), play.text);
        Assert.Equal("PersianFont", play.font.name);
        Assert.Equal("unknown key", LanguageManager.Translate("unknown key"));
        dictionary.currentLanguage = LanguageManager.Language.EN;
        // The language is set back to FA in finally, otherwise later tests would read English
        // text.
        try
        {
            Assert.Equal("Watch the video to the end\nto get the coins", LanguageManager.Translate("ﺪﯿﻨﻛ ﺎﺷﺎﻤﺗ ﺎﻬﺘﻧﺍ ﺎﺗ ﺍﺭ ﻮﺋﺪﯾﻭ ﻪﻜﺳ ﺖﻓﺎﯾﺭﺩ ىﺍﺮﺑ"));
            Assert.Equal("EnglishFont", LanguageManager.GetFont().name);
        }
        finally { dictionary.currentLanguage = LanguageManager.Language.FA; }
    }
}
