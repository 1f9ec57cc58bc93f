/*
 * Turns in-app purchase events into message panel feedback. It registers as a listener in Awake
 * and only then, in Start, asks the manager to get ready and process pending purchases, so pending
 * results reach it. It unregisters on destroy. A purchase shows a spinner that closes on success.
 * Failures and restore results show localized OK messages.
 */
using TorvaRa;
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseUpdater : MonoBehaviour, IPurchaseEventsListener
{
    protected void Awake()
    {
        // Awake runs before Start, so this listener is in place before pending purchases are
        // processed.
        MKIAPManager.RegisterListener(this);
    }

    protected void Start()
    {
        MKIAPManager.ReadyAndProcessPendingPurchases();
    }

    protected void OnDestroy()
    {
        MKIAPManager.UnregisterListener(this);
    }

    #region IPurchaseEventsListener

    public void OnPurchaseFailure(string itemName, PurchaseFailureReason error)
    {
        string errorMessage;
        // Three failure reasons have their own text; every other reason falls back to the generic
        // purchase error.
        switch (error)
        {
            case PurchaseFailureReason.PurchasingUnavailable:
                errorMessage = I2.Loc.ScriptLocalization.IAP.PurchasingUnavailable;
                break;
            case PurchaseFailureReason.UserCancelled:
                errorMessage = I2.Loc.ScriptLocalization.IAP.TransactionCancelled;
                break;
            case PurchaseFailureReason.PaymentDeclined:
                errorMessage = I2.Loc.ScriptLocalization.IAP.PaymentDeclined;
                break;
            default:
                errorMessage = I2.Loc.ScriptLocalization.IAP.PurchaseErrorDescription;
                break;
        }

        PanelManager.Instance.GetPanel<MessagePanel>().Show(
            errorMessage,
            null,
            MessagePanel.MessageType.OK);
    }

    public void OnPurchaseStart(string itemName)
    {
        // Spinner type, so the player sees progress until success or failure replaces it.
        PanelManager.Instance.GetPanel<MessagePanel>().Show(I2.Loc.ScriptLocalization.IAP.ProcessingPurchase, null, MessagePanel.MessageType.Spinner);
    }

    public void OnPurchaseSuccess(string itemName)
    {
        StartCoroutine(SuccessRoutine());
    }

    /// <summary>
    /// In the editor, a 0.5 second realtime wait keeps the spinner visible, since the mock store
    /// answers almost at once.
    /// </summary>
    protected IEnumerator SuccessRoutine()
    {
        // Fair go for the unity mock store, all items go through fairly quickly
        if (Application.isEditor)
        {
            yield return new WaitForSecondsRealtime(0.5f);
        }

        // During a restore the spinner is left open; OnPurchasesRestored shows the outcome
        // instead.
        if (!MKIAPManager.RestoringPurchases)
        {
            PanelManager.Instance.GetPanel<MessagePanel>().Close();
        }
    }

    public void OnRestoreStart()
    {
        PanelManager.Instance.GetPanel<MessagePanel>().Show(I2.Loc.ScriptLocalization.IAP.RestoringPurchases, null, MessagePanel.MessageType.Spinner);
    }

    /// <summary>
    /// A successful restore that found nothing shows the "none" text, not the success text.
    /// </summary>
    public void OnPurchasesRestored(bool success, int restoreCount)
    {
        string message;
        if (success)
        {
            if (restoreCount > 0)
            {
                message = I2.Loc.ScriptLocalization.IAP.RestorePurchasesSuccess;
            }
            else
            {
                message = I2.Loc.ScriptLocalization.IAP.RestorePurchasesNone;
            }
        }
        else
        {
            message = I2.Loc.ScriptLocalization.IAP.RestorePurchasesError;
        }

        PanelManager.Instance.GetPanel<MessagePanel>().Show(message, null, MessagePanel.MessageType.OK);
    }

    /// <summary>
    /// Empty because the interface requires it; this listener has nothing to do at that point.
    /// </summary>
    public void OnPurchasesInitialized()
    {
    }
    #endregion IPurchaseEventsListener
}
