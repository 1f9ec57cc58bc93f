/*
 * Runs the splash scene. It shows the app version and picks iPhone or Android splash art from the
 * camera's aspect ratio. Then it waits for the TOS if it has not been accepted, and shows a
 * notifications prompt once, before loading the Main scene asynchronously. Control goes Start,
 * then AfterStart (directly or from the TOS close event), then either straight to LoadGame or
 * through the prompt and its Confirm or Decline handler.
 */
using System.Collections;
using TorvaRa;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreenSettings : MonoBehaviour
{
    private Camera mainCamera;

    [SerializeField] private TextMeshProUGUI applicationVersionText;

    [Header("Splash Screen Settings")]
    [SerializeField] private GameObject imageiPad;
    [SerializeField] private GameObject imageiPhone;
    [SerializeField] private GameObject imageAndroid;
    [SerializeField] private TOS tos;
    private const float aspect18x39 = 0.46153846f; //iPhone X, Also is 9:19.5
    private const float aspect1x2 = 0.5f; //iPhone 8 Plus
    private const float aspect9x16 = 0.5625f; //Android
    private const float aspect3x4 = 0.75f; //iPad

    [Header("Notifications")]
    [SerializeField] private GameObject notificationsPrompt;
    private ObservablePrefBool notifactionsPromptDisplayed;

    private void Awake()
    {
        mainCamera = Camera.main;
        applicationVersionText.text = "Version: " + Application.version;
    }

    private void Start()
    {
        float aspect = mainCamera.aspect;

        // The iPad image is switched off in every case; only the iPhone and Android images
        // compete.
        imageiPad.SetActive(false);

        // Aspect is width over height. At 1080×1920 it is 0.5625, so androidDif is 0 and Android
        // is shown. At 0.4615, iPhoneDif 0.038 beats 0.101 and iPhone is shown. A tie goes to
        // Android.
        float iPhoneDif = Mathf.Abs(aspect - aspect1x2);
        float androidDif = Mathf.Abs(aspect - aspect9x16);
        if (iPhoneDif < androidDif)
        {
            imageiPhone.SetActive(true);
            imageAndroid.SetActive(false);
        }
        else
        {
            imageiPhone.SetActive(false);
            imageAndroid.SetActive(true);
        }


        // A missing or zero TOS pref shows the TOS and waits for its close event before
        // continuing.
        if(PlayerPrefs.GetInt("TOS", 0) == 0) {
            tos.OnClose += () => StartCoroutine(AfterStart());
            tos.gameObject.SetActive(true);
        }
        else {
            StartCoroutine(AfterStart());
        }
    }

    private IEnumerator AfterStart()
    {
        notifactionsPromptDisplayed = new ObservablePrefBool("Notifications_PromptDisplayed", false);
        // The first time, the prompt appears after one second and the flag is saved, so later
        // launches skip it. In that path the scene loads only from the Confirm or Decline handler.
        if (!notifactionsPromptDisplayed) {
            MKNotificationManager.CreateInstance();
            yield return new WaitForSeconds(1.0f);
            notificationsPrompt.SetActive(true);
            notifactionsPromptDisplayed.Value = true;
        }
        else {
            // When the prompt is skipped, loading waits one frame.
            yield return null;
            LoadGame();
        }
    }

    private void PostPrivacy()
    {
        
    }

    public void ConfirmNotificationsPressed()
    {
        MKNotificationManager.NotificationOptIn.Value = true;
        LoadGame();
    }

    public void DeclineNotificationsPressed()
    {
        MKNotificationManager.NotificationOptIn.Value = false;
        LoadGame();
    }

    private void LoadGame() {
        notificationsPrompt.SetActive(false);
        SceneManager.LoadSceneAsync("Main");
    }
}
