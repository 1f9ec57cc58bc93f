/*
 * Draws immediate-mode debug buttons on the main menu, only while Game.DebugMode is on; otherwise
 * Awake and OnGUI disable the component. Buttons are laid out in a space 960 units tall, scaled to
 * the real screen height, and right-side buttons are placed from the scaled width. They add coins,
 * open the gacha panel, unlock characters, buy the IAP, level up or reveal characters, show an ad
 * and clear saved prefs.
 */
using TorvaRa;
using UnityEngine;

public class MainMenuDebug : MonoBehaviour
{
    void Awake()
    {
        if (!Game.DebugMode)
        {
            this.enabled = false;
        }
    }

    void OnGUI()
    {
        if (!Game.DebugMode)
        {
            this.enabled = false;
            return;
        }
        
        float defaultHeight = 960f;
		// On a 1080 by 1920 screen, scale is 2 and scaledWidth is 540, so the right column sits at
		// x 430.
		float scale = (Screen.height / defaultHeight);
		float scaledWidth = Screen.width / scale;
		GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(scale, scale, 1));

        if (GUI.Button(new Rect(15f, 192f, 75f, 50f), "Add\n100\nCoins"))
        {
            PlayerManager.Instance.AddCoins(100);
        }
        if (GUI.Button(new Rect(15f, 288f, 75f, 50f), "Gacha"))
        {
            PanelManager.Instance.ShowPanel<GachaPurchasePanel>();
        }
        if (GUI.Button(new Rect(15f, 864f, 75f, 50f), "Unlock\nAll\nCharacters"))
        {
            CharacterManager.Instance.UnlockAllCharacters();
            PanelManager.Instance.ShowPanel<GachaPurchasePanel>();
        }
        if (GUI.Button(new Rect(3 * scaledWidth / 10, 96f, 75f, 50f), "Disable\nDebug\nMode"))
        {
            Game.DisableDebugMode();
        }
        // Short-circuit evaluation means the button is drawn only while that character is locked
        // and marked IAP.
        if (!PlayerManager.Instance.FlashyFashionista.IsUnlocked
            && PlayerManager.Instance.FlashyFashionista.IAP
            && GUI.Button(new Rect(6 * scaledWidth / 10, 96f, 75f, 50f), "Purchase\nIAP"))
        {
            MKIAPManager.PurchaseItem("flashy_fashionista_iap");
            // Skips the remaining buttons for this GUI pass once a purchase starts.
            return;
        }

        if (GUI.Button(new Rect(scaledWidth - 110f, 96f, 75f, 50f), "Level Up\nCurrent\nCharacter"))
        {
            PanelManager.Instance.GetPanel<MainMenuPanel>().LevelUpSelectedCharacter();
        }
        if (GUI.Button(new Rect(scaledWidth - 110f, 192f, 75f, 50f), "Reveal\n2\nCharacters"))
        {
            PanelManager.Instance.GetPanel<MainMenuPanel>().RevealTwoCharacters();
        }
        if (GUI.Button(new Rect(scaledWidth - 110f, 288f, 75f, 50f), "WatchAd"))
        {
            // No success callback is passed; on error the localized ads-unavailable message is
            // shown.
            MKAdManager.ShowAd("FreeGift", null, error => PanelManager.Instance.GetPanel<MessagePanel>().Show(I2.Loc.ScriptLocalization.Ads.Unavailable));
        }
        if (GUI.Button(new Rect(scaledWidth - 110f, 864f, 75f, 50f), "Reset\nProgress"))
        {
            // Removes every PlayerPrefs key, not only progress data.
            PlayerPrefs.DeleteAll();
        }
    }
}
