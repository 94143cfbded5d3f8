/*
 * Builds in code the three scenes registered with SceneManager and the objects each holds. Menu
 * wires UIManager, the store, fuel, hangar and mission-select panels and popups to buttons whose
 * callbacks call into those components. GameScene and Tutorial share Mission, which builds the
 * camera, ground, paths, 42 missions of enemy waves, HUD and end panels. The two differ only in
 * auto-start and in the stick and tutorial screens they add. Components are created first and
 * their fields filled as the UI is built, so the cross references the scripts read are set by the
 * time each builder returns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Play.Make;

namespace Play
{
    /// <summary>The scenes of the build: Menu (index 0), GameScene and Tutorial, with the objects,
    /// components and inspector values the scripts read.</summary>
    static class Scenes
    {
        public static void Register()
        {
            SceneManager.Register("Menu", Menu);
            SceneManager.Register("GameScene", () => Mission(false));
            SceneManager.Register("Tutorial", () => Mission(true));
        }

        /// <summary>
        /// Creates every manager component before any panel, so button callbacks and field
        /// assignments can refer to them. Every panel here starts inactive; showing them is left to
        /// UIManager.
        /// </summary>
        static void Menu()
        {
            // The loader receives the prefab from Assets.Build, so Build must already have run.
            Add<ManagersLoader>(Obj("ManagersLoader"), l => l.ManagersPrefab = Assets.Managers);
            Add<AdadPlugin>(Obj("AdadPlugin"), p => p.enabled = false);
            Transform canvas = UI("Canvas", null, 0, 0, 1920, 1080).transform;
            UIManager um = Add<UIManager>(Obj("UIManager"));
            um.gameObject.AddComponent<AudioSource>();
            GameManager gm = Add<GameManager>(Obj("GameManager"), g => g.um = um);
            StoreController st = Add<StoreController>(Obj("StoreController"));
            FuelDispenser fd = Add<FuelDispenser>(Obj("FuelDispenser"));
            HeliSelector hs = Add<HeliSelector>(Obj("HeliSelector"));
            MissionButtonMaker mbm = Add<MissionButtonMaker>(Obj("MissionButtonMaker"));

            Transform top = UI("TopBar", canvas, 960, 1040, 1920, 80).transform;
            // One coin label serves both UIManager and StoreController.
            um.coinText = st.coinText = Label("CoinText", top, "0");
            Image fuelBar = Img("FuelBar", top, 150, 20);
            um.fuelT = (RectTransform)fuelBar.transform;
            fd.fuelCounterText = Label("FuelCounter", top, "0");

            um.mainUI = Panel("mainUI", canvas);
            Transform main = um.mainUI.transform;
            // Play checks the tutorial before switching to the mission panel; Hangar switches
            // panel first, then calls goToHeli.
            Btn("PlayButton", main, "Play", () => { gm.checkTutorial(); um.changeUIStat("mission"); });
            Btn("HangarButton", main, "Hangar", () => { um.changeUIStat("heli"); hs.goToHeli(); });
            Btn("StoreButton", main, "Store", () => um.changeUIStat("store"));
            Btn("FuelButton", main, "Fuel", () => um.pushUI(um.fuelUI));
            Btn("MoreGamesButton", main, "More games", um.showMoreGames);
            Btn("RateButton", main, "Rate", um.addComment);
            Btn("FacebookButton", main, "Facebook", () => PortalManager.Instance.OpenFacebookPage());
            Btn("ExitButton", main, "Exit", um.exitApp);

            um.storeUI = Panel("storeUI", canvas);
            Transform store = um.storeUI.transform;
            // The list must exist before StoreItem adds to it.
            st.buttons = new List<StoreController.StoreButton>();
            // The arguments are store name, button caption, price text, value and purchase
            // callback; video and telegram have empty price text.
            StoreItem(st, store, "video", "Video", "", 50, st.showAdVideo);
            StoreItem(st, store, "telegram", "Telegram", "", 100, st.JoinTelegram);
            // The ids coin1, coin2, coin3 and removead match products in Assets.ManagersPrefab.
            StoreItem(st, store, "coin1", "Coin1", "5000", 1000, () => st.BuyItem("coin1"));
            StoreItem(st, store, "coin2", "Coin2", "10000", 2500, () => st.BuyItem("coin2"));
            StoreItem(st, store, "coin3", "Coin3", "20000", 6000, () => st.BuyItem("coin3"));
            StoreItem(st, store, "removead", "RemoveAd", "3000", 0, () => st.BuyItem("removead"));
            st.purchaseDebugUI = Label("PurchaseDebugText", store, "");
            st.coinSfx = Source("CoinSfx", store);
            Btn("StoreBackButton", store, "Back", () => um.changeUIStat("main"));

            um.fuelUI = Panel("fuelUI", canvas);
            Btn("AddFuelButton", um.fuelUI.transform, "+1 fuel: 200", () => fd.addFuel(1));
            Btn("FullTankButton", um.fuelUI.transform, "Full tank: 1000", fd.fullTank);
            Btn("CloseFuelButton", um.fuelUI.transform, "Close", () => um.popUI(um.fuelUI));

            um.confirmUI = Panel("confirmUI", canvas);
            Transform confirm = um.confirmUI.transform;
            hs.confirmPriceText = Label("ConfirmPriceText", confirm, "");
            um.coinForPurchaseText = Label("CoinForPurchaseText", confirm, "");
            // Confirm closes the dialog, sets the confirm state, then lets UIManager check whether
            // the store is needed.
            Btn("ConfirmButton", confirm, "Confirm", () => { um.popUI(um.confirmUI); um.setConfirmStat("confirm"); um.checkStoreNeeded(); });
            Btn("CancelButton", confirm, "Cancel", () => um.popUI(um.confirmUI));

            um.missionUI = Panel("missionUI", canvas);
            Transform missions = um.missionUI.transform;
            // The pack and mission-button templates are stored inactive as packRef and buttonRef;
            // each button template carries a MissionIndex and a Lock image.
            mbm.packsT = UI("Packs", missions).transform;
            mbm.packRef = UI("PackTemplate", missions);
            mbm.packRef.SetActive(false);
            Button template = Btn("MissionButtonTemplate", missions, "", null);
            template.gameObject.AddComponent<MissionIndex>();
            Img("Lock", template.transform, 40, 40);
            template.gameObject.SetActive(false);
            mbm.buttonRef = template.gameObject;
            mbm.packCount = 2;
            // Boss levels are every seventh mission from 6: 6, 13, 20, 27, 34 and 41.
            mbm.bossLevels = new List<int> { 6, 13, 20, 27, 34, 41 };
            mbm.nextButton = Btn("NextPackButton", missions, ">", () => mbm.changeToPack(1)).gameObject;
            mbm.prevButton = Btn("PrevPackButton", missions, "<", () => mbm.changeToPack(-1)).gameObject;
            Btn("MissionBackButton", missions, "Back", () => um.changeUIStat("main"));

            um.heliUI = Panel("heliUI", canvas);
            Hangar(hs, um, um.heliUI.transform);

            um.coinPopup = Panel("coinPopup", canvas);
            um.coinPopupText = Label("CoinPopupText", um.coinPopup.transform, "");
            Btn("CloseCoinPopupButton", um.coinPopup.transform, "OK", () => um.popUI(um.coinPopup));
            um.fuelPopup = Panel("fuelPopup", canvas);
            Label("FuelPopupText", um.fuelPopup.transform, "Out of fuel");
            Btn("FuelPopupBuyButton", um.fuelPopup.transform, "Fuel", () => um.pushUI(um.fuelUI));
            Btn("CloseFuelPopupButton", um.fuelPopup.transform, "OK", () => um.popUI(um.fuelPopup));
            um.rateUI = Panel("rateUI", canvas);
            Btn("RateNowButton", um.rateUI.transform, "Rate now", () => { um.addComment(); um.popUI(um.rateUI); });
            Btn("LaterButton", um.rateUI.transform, "Later", () => um.popUI(um.rateUI));
            um.logoUI = Panel("logoUI", canvas);
            Label("LogoText", um.logoUI.transform, "Example Studio");
            // The logo panel gets DeactivateMe with timeout 2 and an empty, non-null event.
            Add<DeactivateMe>(um.logoUI, d => { d.timeout = 2; d.onDeactiveEvent = new UnityEngine.Events.UnityEvent(); });
            // Back references are set last, once st and hs exist; UIManager and StoreController
            // share the same HeliSelector.
            um.st = st;
            um.hs = st.hs = hs;
        }

        /// <summary>
        /// Adds one store button plus its StoreButton record; PriceText and ValueText start empty
        /// under the button, and realValue starts equal to value.
        /// </summary>
        static void StoreItem(StoreController st, Transform store, string name, string button, string price, int value,
            UnityEngine.Events.UnityAction buy)
        {
            Button b = Btn(button + "Button", store, button, buy);
            st.buttons.Add(new StoreController.StoreButton
            {
                name = name,
                price = price,
                priceText = Label("PriceText", b.transform, ""),
                value = value,
                valueText = Label("ValueText", b.transform, ""),
                realValue = value,
            });
        }

        /// <summary>
        /// Lays out the hangar: a root 10 units forward with Rest, Select and Deselect points at x
        /// 6, 0 and -6. Each Assets.Helis entry gets one model, placed at the rest point, whose
        /// HeliMove keeps the prefab in heliRef. The panel gets navigation, buy, choose and upgrade
        /// controls.
        /// </summary>
        static void Hangar(HeliSelector hs, UIManager um, Transform panel)
        {
            Transform hangar = Obj("Hangar", null, 0, 0, 10).transform;
            hs.restT = Obj("Rest", hangar, 6).transform;
            hs.selectT = Obj("Select", hangar, 0).transform;
            hs.deselectT = Obj("Deselect", hangar, -6).transform;
            hs.speed = 5;
            hs.moves = new List<HeliMove>();
            for (int i = 0; i < Assets.Helis.Length; i++)
            {
                GameObject model = Obj(Assets.Helis[i].name, hangar, 6);
                Add<HeliSetting>(model, s =>
                {
                    // Only the first helicopter starts unlocked, and price is 500 + 500 * i,
                    // giving 500 then 1000. The last one is instead a real-currency purchase with
                    // id heli3, realPrice 5000 and price 30000.
                    s.unlocked = i == 0;
                    s.price = 500 + 500 * i;
                    if (i == Assets.Helis.Length - 1)
                    {
                        s.bySoftCurrency = false;
                        s.purchaseId = "heli3";
                        s.realPrice = 5000;
                        s.price = 30000;
                        s.extraPriceText = "Toman ";
                    }
                });
                hs.moves.Add(new HeliMove(model.transform, -1) { heliRef = Assets.Helis[i] });
            }
            // maxHeli is the highest index, 2 for three helicopters.
            hs.maxHeli = hs.moves.Count - 1;
            hs.prevUI = Btn("PrevHeliButton", panel, "<", hs.prevHeli).gameObject;
            hs.nextUI = Btn("NextHeliButton", panel, ">", hs.nextHeli).gameObject;
            // Buy and each + button set their own confirm state (heli, mobility, armor or damage)
            // before opening the shared confirm panel.
            hs.buyButton = Btn("BuyButton", panel, "Buy", () => { um.setConfirmStat("heli"); um.pushUI(um.confirmUI); }).gameObject;
            hs.priceText = Label("PriceText", hs.buyButton.transform, "");
            hs.priceIconUI = Img("PriceIcon", hs.buyButton.transform, 30, 30).gameObject;
            hs.chooseButton = Btn("ChooseButton", panel, "Choose", () => um.changeUIStat("mission")).gameObject;
            hs.mobilityRT = (RectTransform)Img("MobilityBar", panel, 200, 20).transform;
            hs.armorRT = (RectTransform)Img("ArmorBar", panel, 200, 20).transform;
            hs.damageRT = (RectTransform)Img("DamageBar", panel, 200, 20).transform;
            hs.mobilityBtn = Btn("MobilityButton", panel, "+", () => { um.setConfirmStat("mobility"); um.pushUI(um.confirmUI); }).gameObject;
            hs.armorBtn = Btn("ArmorButton", panel, "+", () => { um.setConfirmStat("armor"); um.pushUI(um.confirmUI); }).gameObject;
            hs.damageBtn = Btn("DamageButton", panel, "+", () => { um.setConfirmStat("damage"); um.pushUI(um.confirmUI); }).gameObject;
            Btn("HangarBackButton", panel, "Back", () => um.changeUIStat("main"));
        }

        /// <summary>GameScene, or the Tutorial: the same mission scene that waits for its screens.</summary>
        static void Mission(bool tutorial)
        {
            // The camera sits at (0, 6, 4) and carries the MainCamera tag.
            Add<Camera>(Obj("Main Camera", null, 0, 6, 4)).gameObject.tag = "MainCamera";
            // The ground is on the ground layer, which the player bullet and HeliController masks
            // include; it is scaled 100 by 100.
            GameObject ground = Obj("Ground", null, 0, -0.5f, -15);
            ground.transform.localScale = new Vector3(100, 1, 100);
            ground.layer = GroundLayer;
            ground.AddComponent<BoxCollider>();
            ground.AddComponent<MeshRenderer>();
            Add<MatAnim>(ground, m => m.offset = new Vector2(0, 0.01f));
            Transform canvas = UI("Canvas", null, 0, 0, 1920, 1080).transform;

            // The spawn point and boundary share (0, 5, 0); the boundary is scaled 16 x 8 x 4 and
            // the bullet boundary 80 x 40 x 60 at z -15. autoStartMission is off only in the
            // tutorial.
            MissionController mc = Add<MissionController>(Obj("MissionController"), m =>
            {
                m.spawnPoint = Obj("SpawnPoint", null, 0, 5, 0).transform;
                m.boundryT = Obj("Boundary", null, 0, 5, 0).transform;
                m.boundryT.localScale = new Vector3(16, 8, 4);
                m.bulletBoundryT = Obj("BulletBoundary", null, 0, 5, -15).transform;
                m.bulletBoundryT.localScale = new Vector3(80, 40, 60);
                m.heliRef = Assets.Helis[0];
                m.MakeEnemyMinDelay = 1;
                m.MakeEnemyMaxDelay = 2;
                m.autoStartMission = !tutorial;
            });
            Obj("PoolManager").AddComponent<PoolManager>();
            // PlainPath stays local and goes to every mission's first ground wave; the other three
            // paths join mc's ground, air and veteran lists.
            PathMaker plain = PathOf("PlainPath", Path.PathType.None, -1, new[] { -12f, 1, -13, -6, 1, -13, 0, 1, -13 }, 1);
            mc.groundPaths.Add(PathOf("GroundPath", Path.PathType.None, -1, new[] { 12f, 1, -12, 6, 1, -12, 1, 1, -12 }, -1));
            mc.airPaths.Add(PathOf("LoopPath", Path.PathType.Loop, 1, new[] { 14f, 2.5f, -8, 6, 2.5f, -8, 0, 2.5f, -8, -6, 2.5f, -8 }, -1));
            mc.veteranPaths.Add(PathOf("BouncePath", Path.PathType.Bounce, 1, new[] { -10f, 1, -14, 0, 1, -14, 10, 1, -14 }, 1));
            // Wave counts grow with index i through integer division. For i = 41: ground 1 + 41 /
            // 6 = 7, air 1 + 41 / 8 = 6, veteran 1 + 41 / 10 = 5, ground2 41 / 5 = 8.
            mc.missions = new Mission[42];
            for (int i = 0; i < mc.missions.Length; i++)
            {
                // The first ground wave uses GroundGun on even i and GroundCannon on odd i and
                // follows PlainPath; the air wave always uses AirTracker.
                var waves = new List<Wave>
                {
                    new Wave { name = "ground", maxCount = 1 + i / 6, pathMaker = plain, enemy = i % 2 == 0 ? Assets.GroundGun : Assets.GroundCannon },
                    new Wave { name = "air", maxCount = 1 + i / 8, enemy = Assets.AirTracker },
                };
                // Veterans join from i = 2, and a second cannon wave joins from i = 5, starting at
                // 5 / 5 = 1.
                if (i >= 2) waves.Add(new Wave { name = "veteran", maxCount = 1 + i / 10, enemy = Assets.VeteranEmp });
                if (i >= 5) waves.Add(new Wave { name = "ground2", maxCount = i / 5, enemy = Assets.GroundCannon });
                mc.missions[i] = new Mission { waves = waves.ToArray() };
            }

            // Hud must run before the start text below, since Hud creates mc.mainUI.
            HeliGeneral hg = Add<HeliGeneral>(Obj("HeliGeneral"));
            Hud(hg, mc, canvas);
            // Reinforcement hits only the enemy layer, 512, and uses three call points that are
            // children of CallPoints.
            Add<Reinforcement>(hg.gameObject, r =>
            {
                r.callT = Obj("CallPoints").transform;
                Obj("CallPoint1", r.callT, -6, 0, -13);
                Obj("CallPoint2", r.callT, 0, 0, -13);
                Obj("CallPoint3", r.callT, 0, 0, -8);
                r.vfx = Assets.AirStrike;
                r.mask = 1 << EnemyLayer;
            });
            // Two pooled sounds: shoot with maxCount 3 and explode with maxCount 2.
            Add<SoundManager>(Obj("SoundManager"), s => s.clips = new List<Audio>
            {
                new Audio { name = "shoot", clip = Clip("shoot"), maxCount = 3 },
                new Audio { name = "explode", clip = Clip("explode"), maxCount = 2 },
            });
            Add<Console>(Obj("Console"), c => c.text = Label("ConsoleText", canvas, ""));
            Obj("FPSDisplay").AddComponent<FPSDisplay>();
            // The start text reads Tutorial or Go!; its DeactivateMe has timeout 2 and an event
            // that writes mission started to the Console.
            Text start = Label("MissionStartText", mc.mainUI.transform, tutorial ? "Tutorial" : "Go!");
            Add<DeactivateMe>(start.gameObject, d =>
            {
                d.timeout = 2;
                d.onDeactiveEvent = new UnityEngine.Events.UnityEvent();
                d.onDeactiveEvent.AddListener(() => Console.SetText("mission started"));
            });

            // The tutorial gets a full-screen OnScreenStick with a hidden border, plus three
            // tutorial screens stepped by Next with only the first active; a normal mission gets a
            // 300 by 300 StickController area instead.
            if (tutorial)
            {
                Add<OnScreenStick>(UI("OnScreenStick", mc.mainUI.transform, 0, 0, 1920, 1080), s =>
                {
                    s.borderT = (RectTransform)UI("StickBorder", s.transform, 0, 0, 200, 200).transform;
                    s.stickT = (RectTransform)UI("StickThumb", s.borderT, 0, 0, 60, 60).transform;
                    s.borderT.gameObject.SetActive(false);
                });
                GameObject screens = Panel("Tutorials", canvas, true);
                Add<TutorialController>(Obj("TutorialController"), t =>
                {
                    t.mc = mc;
                    t.tutorialParent = screens;
                    t.tutorials = new GameObject[3];
                    for (int i = 0; i < 3; i++)
                    {
                        t.tutorials[i] = Label("Tutorial" + (i + 1), screens.transform, new[] { "Move with the stick", "Hold fire to shoot", "Destroy every enemy" }[i]).gameObject;
                        t.tutorials[i].SetActive(i == 0);
                    }
                    Btn("NextTutorialButton", screens.transform, "Next", t.nextTutorial);
                });
            }
            else
            {
                GameObject area = UI("StickController", mc.mainUI.transform, 240, 222, 300, 300);
                Add<StickController>(area, s => s.stick = (RectTransform)UI("Stick", area.transform, 0, 0, 80, 80).transform);
            }
        }

        /// <summary>A path's nodes as children with PathNode, from x, y, z triples; one node may hold a stay.</summary>
        static PathMaker PathOf(string name, Path.PathType type, int loopNode, float[] points, int stayNode)
        {
            GameObject go = Obj(name);
            // Makes points.Length / 3 nodes, so 12 floats give Node0 to Node3 and floats past the
            // last full triple are ignored. Only the node at stayNode gets stay 1, so -1 gives
            // none.
            for (int i = 0; i < points.Length / 3; i++)
                Add<PathNode>(Obj("Node" + i, go.transform, points[3 * i], points[3 * i + 1], points[3 * i + 2]), n => n.stay = i == stayNode ? 1 : 0);
            // A loopNode of -1 gives no loop node; any other value picks that child by index and
            // must name an existing node, e.g. LoopPath's 1 picks Node1.
            return Add<PathMaker>(go, pm => pm.path = new Path
            {
                type = type,
                size = 0.5f,
                loopNode = loopNode >= 0 ? go.transform.GetChild(loopNode) : null,
            });
        }

        /// <summary>
        /// Builds the HUD inside mc.mainUI: crosshair, weapon images and ammo labels, one shoot
        /// button per weapon type and five special buttons. The missile and tracker groups start
        /// hidden. Reflection then fills HeliGeneral's texture, audio source and clip fields. The
        /// retry, end and fuel panels get buttons that call MissionController.
        /// </summary>
        static void Hud(HeliGeneral hg, MissionController mc, Transform canvas)
        {
            mc.mainUI = Panel("mainUI", canvas);
            Transform hud = mc.mainUI.transform;
            hg.crosshair = (RectTransform)UI("Crosshair", hud, 0, 0, 50, 50).transform;
            hg.weaponUI1 = Img("GunImage", hud);
            hg.weaponAmmoUI1 = Label("GunAmmo", hud, "");
            hg.missileUI = UI("MissileUI", hud);
            hg.missileUI.SetActive(false);
            hg.weaponUI2 = Img("MissileImage", hg.missileUI.transform);
            hg.weaponAmmoUI2 = Label("MissileAmmo", hg.missileUI.transform, "");
            hg.trackerUI = UI("TrackerUI", hud);
            hg.trackerUI.SetActive(false);
            hg.weaponUI3 = Img("TrackerImage", hg.trackerUI.transform);
            hg.weaponAmmoUI3 = Label("TrackerAmmo", hg.trackerUI.transform, "");
            Add<HeliShootButton>(UI("GunButton", hud), b => b.type = HeliWeapon.WeaponType.gun);
            Add<HeliShootButton>(UI("MissileButton", hg.missileUI.transform), b => b.type = HeliWeapon.WeaponType.missile);
            Add<HeliShootButton>(UI("TrackerButton", hg.trackerUI.transform), b => b.type = HeliWeapon.WeaponType.trackinMissile);
            hg.shieldUI = Special("ShieldButton", HeliSpecial.SpecialType.shield, hud);
            hg.callUI = Special("CallButton", HeliSpecial.SpecialType.call, hud);
            hg.allInUI = Special("AllInButton", HeliSpecial.SpecialType.allin, hud);
            hg.antiRadarUI = Special("AntiRadarButton", HeliSpecial.SpecialType.antiRadar, hud);
            hg.repairUI = Special("RepairButton", HeliSpecial.SpecialType.repair, hud);
            // Fills each public field of these four types with an item named after the field: a
            // texture, an AudioSource on a child of HeliGeneral, two clips ending in 1 and 2, or
            // one clip. Fields of other types, set above, are left alone.
            foreach (var f in typeof(HeliGeneral).GetFields())
                if (f.FieldType == typeof(Texture2D)) f.SetValue(hg, Tex(f.Name));
                else if (f.FieldType == typeof(AudioSource)) f.SetValue(hg, Source(f.Name, hg.transform));
                else if (f.FieldType == typeof(AudioClip[])) f.SetValue(hg, new[] { Clip(f.Name + "1"), Clip(f.Name + "2") });
                else if (f.FieldType == typeof(AudioClip)) f.SetValue(hg, Clip(f.Name));
            hg.destroyFx = Assets.HeliDestroyFx;

            mc.retryGameUI = Panel("retryGameUI", canvas);
            Btn("RetryButton", mc.retryGameUI.transform, "Retry", mc.retryMission);
            Btn("RetryMenuButton", mc.retryGameUI.transform, "Menu", mc.backToMainMenu);
            mc.endGameUI = Panel("endGameUI", canvas);
            mc.coinUI = Label("RewardText", mc.endGameUI.transform, "0");
            mc.nextLevelUI = Btn("NextButton", mc.endGameUI.transform, "Next", mc.loadNextMission).gameObject;
            Btn("EndMenuButton", mc.endGameUI.transform, "Menu", mc.backToMainMenu);
            mc.fuelUI = Panel("fuelUI", canvas);
            Label("NoFuelText", mc.fuelUI.transform, "Out of fuel");
            Btn("FuelMenuButton", mc.fuelUI.transform, "Menu", mc.backToMainMenu);
        }

        /// <summary>
        /// Makes one special-ability icon with a HeliSpecialButton, cool-down time 5 and an empty
        /// cool-down image child, plus a Button on the same object whose click calls pressed.
        /// </summary>
        static Image Special(string name, HeliSpecial.SpecialType type, Transform hud)
        {
            Image icon = Img(name, hud);
            HeliSpecialButton b = Add<HeliSpecialButton>(icon.gameObject, s =>
            {
                s.type = type;
                s.coolDownTime = 5;
                s.coolDOwnImg = Img("Cooldown", icon.transform);
                s.coolDOwnImg.fillAmount = 0;
            });
            Add<Button>(icon.gameObject).onClick.AddListener(b.pressed);
            return icon;
        }
    }
}
