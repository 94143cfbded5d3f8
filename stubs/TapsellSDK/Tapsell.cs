// Stand-in for the Tapsell video-ad SDK. No ad network is reached: a request fills an ad with a
// new id on the next frame unless the host says no ad is to be had; showing a filled ad reports
// it watched to the end unless the host says the viewer closes it early.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TapsellSDK
{
    public class TapsellResult
    {
        public string adId;
    }

    public class TapsellError { }

    public class TapsellAdFinishedResult
    {
        public bool completed;
    }

    public class TapsellShowOptions
    {
        public const int ROTATION_LOCKED_LANDSCAPE = 1;
        public bool backDisabled;
        public bool immersiveMode;
        public int rotationMode;
        public bool showDialog;
    }

    public static class Tapsell
    {
        /// <summary>Host: false when no ad is to be had.</summary>
        public static bool AdsAvailable = true;
        /// <summary>Host: true when the viewer closes an ad before its end.</summary>
        public static bool ViewerClosesEarly;
        /// <summary>The key given to initialize and the zones asked for, as the ad network would see them.</summary>
        public static string AppKey;
        public static List<string> RequestedZones = new List<string>();

        static Action<TapsellAdFinishedResult> rewardListener;
        static readonly HashSet<string> filled = new HashSet<string>();
        static int lastId;

        public static void initialize(string key) => AppKey = key;

        public static void setRewardListener(Action<TapsellAdFinishedResult> listener) => rewardListener = listener;

        public static void requestAd(string zoneId, bool cached, Action<TapsellResult> onAdAvailable, Action<string> onNoAdAvailable,
            Action<TapsellError> onError, Action<string> onNoNetwork, Action<TapsellResult> onExpiring)
        {
            RequestedZones.Add(zoneId);
            Host.NextFrame(() =>
            {
                if (!AdsAvailable) { onNoAdAvailable(zoneId); return; }
                string id = "ad" + ++lastId;
                filled.Add(id);
                onAdAvailable(new TapsellResult { adId = id });
            });
        }

        public static void showAd(string adId, TapsellShowOptions options)
        {
            if (!filled.Remove(adId)) return;
            rewardListener?.Invoke(new TapsellAdFinishedResult { completed = !ViewerClosesEarly });
        }
    }
}
