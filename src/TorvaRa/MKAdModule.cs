/*
 * One ad network behind MKAdManager. The subclass requests, holds and plays a rewarded ad and
 * reports each outcome through the On* methods; the base keeps the caller's callbacks, reports
 * the end of an ad and asks for the next one.
 */
using System;

namespace TorvaRa
{
    public abstract class MKAdModule
    {
        private bool fetching;
        private Action onSuccess;
        private Action<string> onFail;

        public abstract bool AdAvailable();
        public abstract void Configure();
        public abstract void ShowTestSuite();
        protected abstract void FetchAd();
        protected abstract void ShowAd();

        public void Fetch()
        {
            if (fetching || AdAvailable()) return;
            fetching = true;
            FetchAd();
        }

        public void Show(Action onSuccess, Action<string> onFail)
        {
            if (!AdAvailable())
            {
                // Asked with nothing ready: a request may have been lost, so ask again.
                fetching = false;
                Fetch();
                if (onFail != null) onFail("No ad available");
                return;
            }
            this.onSuccess = onSuccess;
            this.onFail = onFail;
            ShowAd();
        }

        protected void OnFetchSuccess()
        {
            fetching = false;
        }

        protected void OnFetchFailed()
        {
            fetching = false;
        }

        protected void OnAdWatchSuccess()
        {
            Action callback = onSuccess;
            onSuccess = null;
            onFail = null;
            if (callback != null) callback();
            Fetch();
        }

        protected void OnAdWatchFailure(string message)
        {
            Action<string> callback = onFail;
            onSuccess = null;
            onFail = null;
            if (callback != null) callback(message);
            Fetch();
        }
    }
}
