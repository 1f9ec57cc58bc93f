/*
 * Hides or shows the main-menu and pause buttons in response to Game events, and opens the pause
 * panel. Listeners are added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameHUDPanel : Panel
{
    [SerializeField]
    private PowerupTimer powerupTimer;
    [SerializeField]
    private BetterButton mainMenuButton;
    [SerializeField]
    private BetterButton pauseButton;
    
    protected override void Awake()
    {
        base.Awake();
        Register();
    }

    public void Register()
    {
        Game.Instance.OnGameReset.AddListener(ShowMainMenuButton);
        Game.Instance.OnGameStartTrigger.AddListener(HideMainMenuButton);
        Game.Instance.OnPlayerDie.AddListener(HidePauseOnDie);
    }

    void OnDestroy()
    {
        // Game may already be destroyed when this panel is torn down, so removal is skipped in
        // that case.
        if(Game.Instance != null)
        {
            Game.Instance.OnGameReset.RemoveListener(ShowMainMenuButton);
            Game.Instance.OnGameStartTrigger.RemoveListener(HideMainMenuButton);
            Game.Instance.OnPlayerDie.RemoveListener(HidePauseOnDie);
        }
    }
    
    void HidePauseOnDie()
    {
        pauseButton.Hidden = true;
    }

    protected override void OnShow()
    {
        base.OnShow();
        // The pause button hidden on death comes back on every showing.
        pauseButton.Hidden = false;
    }

    public void PausePressed()
    {
        PanelManager.Instance.ShowPanel<PausePanel>();
    }

    public void MainMenuPressed()
    {
        Game.Instance.RestartGame();
    }

    public void HideMainMenuButton()
    {
        mainMenuButton.Hidden = true;
    }

    public void ShowMainMenuButton()
    {
        mainMenuButton.Hidden = false;
    }

    public void PowerupTimerActivate(Powerup powerup)
    {
        // The timer object is active only while the powerup's timer is counting.
        powerupTimer.gameObject.SetActive(powerup.Timer.Counting);
        powerupTimer.PowerupTimerActivated(powerup);
    }

    public void ConfigureForFTU()
    {
        mainMenuButton.gameObject.SetActive(false);
        pauseButton.gameObject.SetActive(false);
    }
    public void ConfigureForNormal()
    {
        mainMenuButton.gameObject.SetActive(true);
        pauseButton.gameObject.SetActive(true);
    }

    public override void OnBackButtonPressed()
    {
        // Back pauses only while this panel is presented and the pause button is active and fully
        // interactable.
        if (isBeingPresented && pauseButton.gameObject.activeSelf && pauseButton.FullyInteractable)
        {
            // Unlike PausePressed, this path stops time itself before it shows the pause panel.
            Time.timeScale = 0f;
            PanelManager.Instance.ShowPanel<PausePanel>();
        }
    }
}
