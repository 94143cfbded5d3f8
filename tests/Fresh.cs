/*
 * Rebuilds the game's whole world between tests as if a new process had started, then drives it
 * with text commands. Start wipes the host, the store and prefs, lets a callback write saves,
 * resets the statics a test can change, and boots last. Mission and Until build on Start, Run and
 * Host.Frame.
 */
using System;
using Soomla.Store;
using TapsellSDK;
using UnityEngine;

/// <summary>A new start of the game, as a new process would have it, then the player's commands.</summary>
static class Fresh
{
    public static void Start(Action saved = null)
    {
        Host.Reset();
        SoomlaStore.Reset();
        PlayerPrefs.DeleteAll();
        // The callback runs after DeleteAll so that its writes survive. It also runs before Boot,
        // so the game reads them as saves from an earlier session.
        saved?.Invoke();
        Tapsell.AdsAvailable = true;
        Tapsell.ViewerClosesEarly = false;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.OpenedUrls.Clear();
        AndroidJavaObject.Calls.Clear();
        // Statics live for the whole test process, so a value one test leaves here would leak into
        // the next test.
        ManagersLoader.InitOnce = false;
        UIManager.ShowLogo = true;
        MissionController.heli = null;
        MissionController.missionIndex = 0;
        MissionController.Paused = false;
        HeliController.targets.Clear();
        HeliController.enemies.Clear();
        HeliGeneral.mobilityUpgrade = HeliGeneral.armorUpgrade = HeliGeneral.damageUpgrade = 0;
        Play.Game.Boot();
    }

    public static void Run(params string[] commands)
    {
        foreach (string c in commands) Play.Commands.Run(c);
    }

    public static T Find<T>(string name) where T : Component => GameObject.Find(name)?.GetComponent<T>();
    public static string TextOf(string name) => Find<UnityEngine.UI.Text>(name).text;
    public static bool Shown(string name) => GameObject.Find(name) != null;
    public static int Saved(object key) => DataStorage.GetIntData(key);

    /// <summary>Opens a mission from the menu, with the missions before it won.</summary>
    public static HeliController Mission(int button, bool godMode = false)
    {
        Start(() =>
        {
            DataStorage.Init();
            // Button 8 saves lastMission 7 and pack 0. Button 22 saves lastMission 21 and pack 1,
            // because a pack page holds 21 buttons.
            DataStorage.SetIntData(DataStorage.DataNames.lastMission, button - 1);
            DataStorage.SetIntData(DataStorage.DataNames.lastMissionPack, (button - 1) / 21);
        });
        Run("UIManager.changeUIStat mission", "click " + button, "wait 0.1");
        MissionController.inst.GodMode = godMode;
        return MissionController.GetPlayer();
    }

    /// <summary>Runs frames until the condition holds; false if the time runs out first.</summary>
    public static bool Until(Func<bool> condition, float seconds)
    {
        // Frames are counted at 60 per second, so 5 seconds gives 300 frames. The condition is
        // checked before each frame and once more after the last one.
        for (int i = 0; i < seconds * 60; i++)
        {
            if (condition()) return true;
            Host.Frame();
        }
        return condition();
    }
}
