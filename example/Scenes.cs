// The two scenes, built in code as the editor would have saved them: each object is filled before
// its root wakes, and the roots wake in an order the scripts rely on.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static partial class Scenes
{
    /// <summary>
    /// The camera object is tagged MainCamera and handed back for the caller to activate along with
    /// the other roots.
    /// </summary>
    static GameObject MainCamera()
    {
        var cam = Make("Main Camera", ui: false);
        cam.tag = "MainCamera";
        cam.Add<Camera>();
        return cam;
    }

    public static void BuildSplash()
    {
        var cam = MainCamera();
        var canvas = Make("Canvas").Add<Canvas>().gameObject;
        var version = Text("Version", canvas.transform);
        var ipad = Image("iPad", canvas.transform).gameObject;
        var iphone = Image("iPhone", canvas.transform).gameObject;
        var android = Image("Android", canvas.transform).gameObject;

        var tosObject = Make("TOS", canvas.transform, false);
        // The TOS component exists before its buttons are made, because they bind its Close and
        // PrivacyPolicy methods.
        var tos = tosObject.Add<TOS>();
        Text("Message", tosObject.transform, "Please read and accept our Terms of Service and Privacy Policy.");
        Button("Accept", tosObject.transform, tos.Close, "Accept");
        Button("Privacy", tosObject.transform, tos.PrivacyPolicy, term: "SettingsPanel/PrivacyPolicyButton");

        var prompt = Make("NotificationsPrompt", canvas.transform, false);
        // SplashScreenSettings receives every reference it needs as name and value pairs. The
        // prompt's buttons are built after it because they bind its confirm and decline methods.
        var splash = canvas.Add<SplashScreenSettings>("applicationVersionText", version, "imageiPad", ipad, "imageiPhone", iphone,
            "imageAndroid", android, "tos", tos, "notificationsPrompt", prompt);
        Text("Title", prompt.transform, term: "Notifications/Prompt/Title");
        Text("Message", prompt.transform, term: "Notifications/Prompt/Message");
        Button("Yes", prompt.transform, splash.ConfirmNotificationsPressed, term: "General/Yes");
        Button("No", prompt.transform, splash.DeclineNotificationsPressed, term: "General/No");

        // The roots are activated only after every reference above is filled, so their scripts
        // wake with everything in place, the camera first and then the canvas.
        cam.SetActive(true);
        canvas.SetActive(true);
    }
}
