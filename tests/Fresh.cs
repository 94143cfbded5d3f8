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
        saved?.Invoke();
        Tapsell.AdsAvailable = true;
        Tapsell.ViewerClosesEarly = false;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.OpenedUrls.Clear();
        AndroidJavaObject.Calls.Clear();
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
}
