/*
 * Rewarded ads for the game: the ad module is made and configured on first use, and asked for an
 * ad whenever none is ready (on the first question, after each ad, and when one was wanted).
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
