/*
 * Rewarded ads for the game: the ad module is made and configured when the game starts, and asked
 * for an ad then and whenever none is ready (after each ad, and when one was wanted).
 */
using System;
using UnityEngine;

namespace TorvaRa
{
    public static class MKAdManager
    {
        private static MKAdModule module;

        private static MKAdModule Module
        {
            get
            {
                if (module == null)
                {
                    module = new FyberAdModule();
                    module.Configure();
                }
                return module;
            }
        }

        // Started with the game, so that an ad can be ready by the first post-game.
        [RuntimeInitializeOnLoadMethod]
        private static void StartModule()
        {
            Module.Fetch();
        }

        public static bool AdAvailable()
        {
            Module.Fetch();
            return Module.AdAvailable();
        }

        public static void ShowAd(string placement, Action onSuccess, Action<string> onFail)
        {
            Debug.Log("Show ad: " + placement);
            Module.Show(onSuccess, onFail);
        }

        public static void ShowTestSuite()
        {
            Module.ShowTestSuite();
        }
    }
}
