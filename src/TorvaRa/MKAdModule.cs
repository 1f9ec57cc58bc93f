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
        private Action onSuccess;
        private Action<string> onFail;

        public abstract bool AdAvailable();
        public abstract void Configure();
        public abstract void ShowTestSuite();
        protected abstract void FetchAd();
        protected abstract void ShowAd();

        // A request whose answer never came must not stop the next, so asking while one is out
        // asks again.
        public void Fetch()
        {
            if (!AdAvailable()) FetchAd();
        }

        public void Show(Action onSuccess, Action<string> onFail)
        {
            if (!AdAvailable())
            {
                Fetch();
                if (onFail != null) onFail("No ad available");
                return;
            }
            this.onSuccess = onSuccess;
            this.onFail = onFail;
            ShowAd();
        }

        // Hooks for a module that tracks its requests; an ad is asked for again on the next use.
        protected virtual void OnFetchSuccess()
        {
        }

        protected virtual void OnFetchFailed()
        {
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
