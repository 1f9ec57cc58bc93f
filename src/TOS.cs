/*
 * Closing stores 1 under the PlayerPrefs key TOS, runs OnClose if it is set and hides the panel.
 * PrivacyPolicy opens the policy page.
 */
using System;
using UnityEngine;

public class TOS : MonoBehaviour {
    public Action OnClose;

    public void PrivacyPolicy() {
        Application.OpenURL("https://www.toy-company.example/privacy-policy");
    }

    public void Close() {
        PlayerPrefs.SetInt("TOS", 1);
        OnClose?.Invoke();
        gameObject.SetActive(false);
    }
}
