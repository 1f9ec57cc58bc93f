/*
 * Drives a debug ad panel made of an indicator colour, a status label and a button that can be
 * pressed only while an ad is ready. All state is static, so SetStatus and the ad callbacks all
 * update one shared display. Awake fills the colour table and marks the class initialised, Start
 * then refreshes the display once a second, and SetStatus refreshes it at once. WatchAd shows the
 * ad and marks it playing. The callbacks set successful or failed, which stays visible for one
 * refresh before it becomes adReseting and then ready or not available again.
 */
using TMPro;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using TorvaRa;

public class AdWatchTester : Singleton<AdWatchTester> {

	public enum AdStatus {adReseting, adNotAvailable, adReady, adSuccessful, adFailed, adPlaying};

	[SerializeField]
	private Color adReseting;
	[SerializeField]
	private Color adNotAvailable;
	[SerializeField]
	private Color adReady;
	[SerializeField]
	private Color adSuccessful;
	[SerializeField]
	private Color adFailed;
	[SerializeField]
	private Color adPlaying;

	[SerializeField]
	private static TextMeshProUGUI statusText;

	private static AdStatus adStatus = AdStatus.adNotAvailable;
	private static AdStatus lastStatus;

	private static Color[] indicatorColors;

    private static Image indicator;
    private static BetterButton adWatchButton;

	private static bool initialised;

    void Awake() {
        indicator = GetComponent<Image>();
        statusText = GetComponentInChildren<TextMeshProUGUI>();
        adWatchButton = GetComponentInChildren<BetterButton>();

		// The table is indexed by the enum's integer value, so the six slots must follow the
		// declaration order of AdStatus.
		indicatorColors = new Color[6];
		indicatorColors[(int)AdStatus.adReseting] = adReseting;
		indicatorColors[(int)AdStatus.adNotAvailable] = adNotAvailable;
		indicatorColors[(int)AdStatus.adReady] = adReady;
		indicatorColors[(int)AdStatus.adSuccessful] = adSuccessful;
		indicatorColors[(int)AdStatus.adFailed] = adFailed;
		indicatorColors[(int)AdStatus.adPlaying] = adPlaying;

		initialised = true;
	}

	void Start() {
		if (indicator == null) {
			return;
		}

		StartCoroutine(AdStatusUpdaterIE());
	}

	IEnumerator AdStatusUpdaterIE() {
		while (true) {
			StatusUpdate();
			yield return new WaitForSeconds(1.0f);
		}
	}

	public static void SetStatus(AdStatus adStatus) {
		// Calls made before Awake are dropped, because the colour table and component references
		// are not set yet.
		if (!initialised) return;
		AdWatchTester.adStatus = adStatus;
		StatusUpdate();
	}

	static void StatusUpdate() {
		switch (adStatus) {
			case AdStatus.adReseting:
			case AdStatus.adNotAvailable:
            case AdStatus.adReady:
                if (MKAdManager.AdAvailable()) {
                    adStatus = AdStatus.adReady;
                } else {
                    adStatus = AdStatus.adNotAvailable;
                }
                break;
			case AdStatus.adFailed:
			case AdStatus.adSuccessful:
				// A result stays on screen until the next refresh. For example, adSuccessful
				// arrives after adPlaying, so it differs from lastStatus and is kept. One second
				// later it equals lastStatus and becomes adReseting, and the tick after that
				// checks availability.
				if (adStatus == lastStatus) {
					adStatus = AdStatus.adReseting;
				}
				break;
            // While an ad is playing, the status is left as it is until a callback replaces it.
            case AdStatus.adPlaying:
                break;
        }

        adWatchButton.Interactable = adStatus == AdStatus.adReady;

        lastStatus = adStatus;

		indicator.color = indicatorColors[(int)adStatus];
		statusText.text = adStatus.ToString();
    }

	public void WatchAd() {
        MKAdManager.ShowAd("FreeGift", VideoSuccess, VideoFail);
		SetStatus(AdStatus.adPlaying);
	}

	void VideoSuccess() {
        Debug.Log("VideoSuccess");
		SetStatus(AdStatus.adSuccessful);
    }

    void VideoFail(string error) {
        Debug.Log("VideoFail: " + error);
		SetStatus(AdStatus.adFailed);
	}

	public void ShowTestSuite() {
        MKAdManager.ShowTestSuite();
    }

}
