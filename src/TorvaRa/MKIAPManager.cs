/*
 * Store purchases for the game, over UnityEngine.Purchasing's Store. Full listeners hear every
 * step (setup, each purchase's start and end, restores); small ones only successful purchases.
 * A restore hands each restored item to both through the purchase's success path.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace TorvaRa
{
    public static class MKIAPManager
    {
        /// <summary>
        /// Both lists ignore a second registration of the same listener, and unregistering one that
        /// was never added does nothing.
        /// </summary>
        private static readonly List<IPurchaseEventsListener> eventsListeners = new List<IPurchaseEventsListener>();
        private static readonly List<IPurchaseListener> listeners = new List<IPurchaseListener>();

        /// <summary>
        /// True from the RestorePurchases call until its callback has delivered every restored
        /// item, so success listeners can tell a restore from a new purchase.
        /// </summary>
        public static bool RestoringPurchases { get; private set; }

        public static void RegisterListener(IPurchaseEventsListener listener)
        {
            if (!eventsListeners.Contains(listener)) eventsListeners.Add(listener);
        }

        public static void UnregisterListener(IPurchaseEventsListener listener)
        {
            eventsListeners.Remove(listener);
        }

        public static void RegisterListener(IPurchaseListener listener)
        {
            if (!listeners.Contains(listener)) listeners.Add(listener);
        }

        public static void UnregisterListener(IPurchaseListener listener)
        {
            listeners.Remove(listener);
        }

        private static void Tell(Action<IPurchaseEventsListener> message)
        {
            // The copy lets a listener register or unregister while being told without breaking
            // the loop.
            foreach (var listener in eventsListeners.ToArray()) message(listener);
        }

        public static void ReadyAndProcessPendingPurchases()
        {
            // Already set up: listeners hear at once. Otherwise they hear only if Initialize
            // succeeds; a failure tells no one.
            if (Store.IsInitialized)
            {
                Tell(l => l.OnPurchasesInitialized());
                return;
            }
            Store.Initialize(Store.CatalogProductIds, success =>
            {
                if (success) Tell(l => l.OnPurchasesInitialized());
            });
        }

        public static string GetPriceForItem(string item, bool includeCurrency = true)
        {
            Product product = Store.GetProduct(item);
            // An item the store does not know gives an empty price string.
            if (product == null) return string.Empty;
            return includeCurrency ? product.localizedPriceString : product.localizedPrice.ToString();
        }

        public static void PurchaseItem(string item, Action<string> onSuccess = null)
        {
            // The start is announced before the store is asked, so a failure always follows an
            // announced start.
            Tell(l => l.OnPurchaseStart(item));
            Store.Purchase(item, product =>
            {
                // Every listener is told before the caller's onSuccess runs.
                Deliver(item);
                if (onSuccess != null) onSuccess(item);
            },
            (product, reason) => Tell(l => l.OnPurchaseFailure(item, reason)));
        }

        private static void Deliver(string item)
        {
            Tell(l => l.OnPurchaseSuccess(item));
            foreach (var listener in listeners.ToArray()) listener.OnPurchaseSuccess(item);
        }

        public static void RestorePurchases()
        {
            RestoringPurchases = true;
            Tell(l => l.OnRestoreStart());
            Store.RestoreTransactions((success, items) =>
            {
                // Restored items skip any onSuccess callback; the flag is cleared only after all
                // are delivered, before the final count is reported.
                foreach (var item in items) Deliver(item);
                RestoringPurchases = false;
                Tell(l => l.OnPurchasesRestored(success, items.Count));
            });
        }
    }
}
