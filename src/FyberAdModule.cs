/*
 * Adapts the Fyber SDK to the MKAdModule base for rewarded video. Configure subscribes to the SDK
 * callbacks, starts the SDK and creates the requester. FetchAd asks for an ad. OnAdAvailable and
 * OnAdNotAvailable report the fetch result to the base and hold or drop the rewarded ad, and
 * ShowAd plays the held ad. OnAdFinished turns the finish result into the base's success or
 * failure call.
 */
using FyberPlugin;
using TorvaRa;
using UnityEngine;

public class FyberAdModule : MKAdModule {

    private RewardedVideoRequester videoRequester;
    private Ad rewardedVideoAd;

    private const string AD_COMPLETE_MESSAGE = "CLOSE_FINISHED";
    private const string AD_ABORT_MESSAGE = "CLOSE_ABORTED";
    private const string AD_ERROR_MESSAGE = "ERROR";

    private bool watchingAd;

    public override bool AdAvailable() {
        // An ad counts as available while a rewarded ad is held. It is dropped once started, so
        // each fetched ad plays at most once.
        return rewardedVideoAd != null;
    }

    public override void Configure() {
        FyberCallback.NativeError += OnNativeError;
        FyberCallback.AdAvailable += OnAdAvailable;
        FyberCallback.AdNotAvailable += OnAdNotAvailable;
        FyberCallback.RequestFail += OnRequestFail;
        FyberCallback.AdFinished += OnAdFinished;

        FyberLogger.EnableLogging(true);

        Fyber.With("YOUR_FYBER_APP_ID")
              .WithSecurityToken("YOUR_FYBER_SECURITY_TOKEN")
              .Start();

        Debug.Log("Started Fyber");

        // Create request.
        videoRequester = RewardedVideoRequester.Create();

        // Callback will no longer be called by the OS when the application is stopped on iOS.
        videoRequester.NotifyUserOnCompletion(false);
    }

    public override void ShowTestSuite() {
        IntegrationAnalyzer.ShowTestSuite();

    }

    protected override void FetchAd() {
        Debug.Log("Fetch ad");
        videoRequester.Request();
    }

    protected override void ShowAd() {
        if (rewardedVideoAd != null) {

            rewardedVideoAd.Start();
            rewardedVideoAd = null;
            watchingAd = true;
        }
    }

    private void OnAdAvailable(Ad ad) {
        // The fetch is reported as successful for any ad format, before the check that the ad is a
        // rewarded video.
        OnFetchSuccess();

        Debug.Log("Ad available");

        if (ad.AdFormat == AdFormat.REWARDED_VIDEO) {
            rewardedVideoAd = ad;
        }
    }

    private void OnAdNotAvailable(AdFormat adFormat) {
        OnFetchFailed();
    
        Debug.Log("Ad not available for " + adFormat);

        if (adFormat == AdFormat.REWARDED_VIDEO) {
            rewardedVideoAd = null;
        }
    }

    void OnRequestFail(RequestError error) {
        Debug.Log("OnRequestError: " + error.Description);
    }

    private void OnAdFinished(AdResult result) {
        // Finish results that arrive when this module has not started an ad are ignored.
        if (!watchingAd) return;

        // The flag is cleared before the format check, so a finish of any format uses it up.
        watchingAd = false;

        if (result.AdFormat != AdFormat.REWARDED_VIDEO) return;

        // Only a result that was not aborted and whose message is exactly CLOSE_FINISHED counts as
        // success. For example, CLOSE_ABORTED or ERROR is passed on as the failure reason.
        if (result.Status == AdStatus.ABORT || result.Message != AD_COMPLETE_MESSAGE) {
            OnAdWatchFailure(result.Message);
        }
        else {
            OnAdWatchSuccess();
        }

        Debug.Log(string.Format("<<<<<<<<<<<<<<< AD FINISHED [{0}: {1}] >>>>>>>>>>>>>>>>>>", result.Status, result.Message));
    }

    protected void OnNativeError(string error) {
        Debug.Log("NE:" + error);
    }

}
