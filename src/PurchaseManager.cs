/*
 * Declares two callback interfaces for store purchases. The full one follows setup, each
 * purchase's start, success or failure, and restores with their outcome and count. The small one
 * only receives successful purchases by item name.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using TorvaRa;

public interface IPurchaseEventsListener
{
    void OnPurchasesInitialized();
    void OnPurchaseStart(string itemName);
    void OnPurchaseSuccess(string itemName);
    void OnPurchaseFailure(string itemName, UnityEngine.Purchasing.PurchaseFailureReason error);

    void OnRestoreStart();
    void OnPurchasesRestored(bool success, int restoreCount);
}

/// <summary>
/// Objects that only react to a completed purchase implement this instead of the full listener.
/// </summary>
public interface IPurchaseListener
{
    void OnPurchaseSuccess(string itemName);
}
