// Stands in for the Fyber ad network SDK (FyberPlugin): a rewarded-video request answers on the
// next frame with AdAvailable (or AdNotAvailable while FyberCallback.AdsAvailable is false), and
// a started Ad finishes on the next frame with AdFinished.
using System;
using System.Collections;
using UnityEngine;

namespace FyberPlugin
{
    /// <summary>
    /// Rewarded videos here come with no network and no video. Answers run on a coroutine of an
    /// object kept across scenes and arrive one frame after the call.
    /// </summary>
    public enum AdFormat { REWARDED_VIDEO }

    public enum AdStatus { OK, ABORT }

    public class RequestError
    {
        public string Description { get; }
        public RequestError(string description) { Description = description; }
    }

    public class AdResult
    {
        public AdFormat AdFormat { get; }
        public AdStatus Status { get; }
        public string Message { get; }
        public AdResult(AdFormat format, AdStatus status, string message) { AdFormat = format; Status = status; Message = message; }
    }

    public static class FyberCallback
    {
        public static bool AdsAvailable = true;

        /// <summary>
        /// NativeError is never raised in this stub.
        /// </summary>
        public static event Action<string> NativeError;
        public static event Action<Ad> AdAvailable;
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<RequestError> RequestFail;
        public static event Action<AdResult> AdFinished;

        class Runner : MonoBehaviour { }
        static Runner runner;

        static void NextFrame(Action action)
        {
            if (runner == null)
            {
                runner = new GameObject("FyberCallback").AddComponent<Runner>();
                UnityEngine.Object.DontDestroyOnLoad(runner.gameObject);
            }
            runner.StartCoroutine(Run(action));
        }

        static IEnumerator Run(Action action)
        {
            yield return null;
            action();
        }

        internal static void Answer(AdFormat format)
        {
            NextFrame(() =>
            {
                if (!Fyber.started) { FyberLogger.Log("request failed: SDK not started"); RequestFail?.Invoke(new RequestError("The SDK was not started")); }
                else if (AdsAvailable) { FyberLogger.Log("ad available: " + format); AdAvailable?.Invoke(new Ad(format)); }
                else { FyberLogger.Log("ad not available: " + format); AdNotAvailable?.Invoke(format); }
            });
        }

        internal static void Finish(AdFormat format)
        {
            NextFrame(() => { FyberLogger.Log("ad finished: " + format); AdFinished?.Invoke(new AdResult(format, AdStatus.OK, "CLOSE_FINISHED")); });
        }
    }

    public class Ad
    {
        public AdFormat AdFormat { get; }
        internal Ad(AdFormat format) { AdFormat = format; }

        public void Start()
        {
            FyberLogger.Log("ad started: " + AdFormat);
            FyberCallback.Finish(AdFormat);
        }
    }

    public class RewardedVideoRequester
    {
        public static RewardedVideoRequester Create() { return new RewardedVideoRequester(); }

        // The completion toast is a native view, and nothing is rendered here.
        public RewardedVideoRequester NotifyUserOnCompletion(bool notify) { return this; }

        public void Request()
        {
            FyberLogger.Log("rewarded video requested");
            FyberCallback.Answer(AdFormat.REWARDED_VIDEO);
        }
    }

    public class Fyber
    {
        internal static bool started;
        readonly string appId;

        Fyber(string appId) { this.appId = appId; }

        public static Fyber With(string appId) { return new Fyber(appId); }

        public Fyber WithSecurityToken(string token) { return this; }

        public void Start()
        {
            started = true;
            FyberLogger.Log("started for app " + appId);
        }
    }

    public static class FyberLogger
    {
        static bool enabled;

        public static void EnableLogging(bool enable) { enabled = enable; }

        internal static void Log(string message)
        {
            if (enabled) Debug.Log("[Fyber] " + message);
        }
    }

    public static class IntegrationAnalyzer
    {
        public static void ShowTestSuite()
        {
            // In this stub this only logs one line, while the real SDK opens its on-screen
            // integration test suite.
            Debug.Log("[Fyber] integration test suite: SDK started " + Fyber.started + ", rewarded videos available " + FyberCallback.AdsAvailable);
        }
    }
}
