/*
 * Passes the settings screen's restore request on to MKIAPManager.RestorePurchases.
 */
using TorvaRa;

public class SettingsPanel : Panel {

	public void RestorePurchasesPressed() {
		MKIAPManager.RestorePurchases();
	}
}
