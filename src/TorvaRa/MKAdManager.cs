/*
 * Rewarded ads for the game: the ad module is made, configured and asked for an ad on first use,
 * and asks for the next one after each ad.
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
                    module.Fetch();
                }
                return module;
            }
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
