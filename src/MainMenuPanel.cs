/*
 * Drives the main menu for the selected character: it shows name, stars, boost values, lock or
 * purchase state and piece count, and switches between a garage view and the PuzzlePanel boards.
 * Swipes and navigation buttons go through ChangeCharacter, which moves the selection in
 * CharacterManager and scrolls the character carousel and the puzzle boards to the same index.
 * CarChanged redraws the panel for a given character. ScrollToCharacter queues unlock or level-up
 * reveals on one static DOTween sequence and blocks UI input until the sequence ends. A purchase
 * of the single IAP character starts such a reveal plus a coin storm.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using TorvaRa;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class MainMenuPanel : Panel, IPurchaseListener
{
    #region Serialized Variables

    [Header("Lock Status")]
    [SerializeField] private GameObject lockedIcon;
    [SerializeField] private GameObject playIcon;
    [SerializeField] private GameObject iapIcon;
    [SerializeField] private BetterButton playButton;
    [SerializeField] private GameObject abilities;
    [SerializeField] private GameObject levelUpParticleEffect;

    [Header("Player Stats")]
    [SerializeField] private ObserverText coins;

    [Header("Car Stats")]
    [SerializeField] private TextMeshProUGUI carName;
    [SerializeField] private StarRating starRating;
    [SerializeField] private GameObject activeBoost;
    [SerializeField] private Image activeBoostImage;
    [SerializeField] private TextMeshProUGUI activeBoostText;
    [SerializeField] private GameObject passiveBoost;
    [SerializeField] private Image passiveBoostImage;
    [SerializeField] private TextMeshProUGUI passiveBoostText;
    [SerializeField] private GameObject iapOverlay;

    [SerializeField] private TextMeshProUGUI puzzlePieceCountText;
    [SerializeField] private CharacterScrollController characterScrollController;

    [Header("Area Toggle")]
    [SerializeField] private GameObject puzzleButton;
    [SerializeField] private GameObject garageButton;
    [SerializeField] private BetterButton garagePuzzleToggleButton;

    [Header("Navigation")]
    [SerializeField] private BetterButton leftNavigation;
    [SerializeField] private BetterButton rightNavigation;

    [Header("Coin Storm")]
    [SerializeField] private RectTransform iapCoinStormOrigin;
    [SerializeField] private RectTransform iapCoinStormDestination;

    #endregion

    #region Private Variables

    /// <summary>
    /// True when the user chose the puzzle view. CarChanged keeps that view for unlocked or
    /// purchasable characters, and OnShow resets it to false.
    /// </summary>
    private bool puzzleMode;
    /// <summary>
    /// Set while a reveal sequence runs. OnPurchaseSuccess reads it so a purchase does not move the
    /// carousel in the middle of a reveal.
    /// </summary>
    private bool isScrollingToCharacter = false;

    /// <summary>
    /// Records which view the toggle switches to next: HidePuzzle sets Puzzle and ViewPuzzle sets
    /// Garage, and GaragePuzzleTogglePressed reads the value.
    /// </summary>
    private CarDetails carDetails;

    // Reveal animation variables//
    private static bool IsLevelUpSequence
    {
        // A level above 1 marks the reveal as a level-up; level 1 means a first unlock.
        get { return CharacterManager.Instance.SelectedCharacter.Level > 1; }
    }

    private static int LastLevel
    {
        // Level shown at the start of a reveal. For level 3 the stars start at 2 and move to 3
        // later.
        get { return CharacterManager.Instance.SelectedCharacter.Level - 1; }
    }

    /// <summary>
    /// Static, so one reveal queue is shared by all instances. It is null when no reveal is
    /// pending, which is what the debug guards test.
    /// </summary>
    private static Sequence revealSequence;

    #endregion

    #region Start Callbacks

    private void Start()
    {
        coins.SetFormatString(PlayerManager.Instance.PlayerCoins);
        levelUpParticleEffect.SetActive(false);
    }

    /// <summary>
    /// Each show starts in the garage view and redraws for the current selection. The garage model
    /// is shown only for unlocked or purchasable characters. The listeners added here are removed
    /// in OnHide.
    /// </summary>
    protected override void OnShow()
    {
        SwipeManager.Instance.OnSwipe.AddListener(Swipe);
        puzzleMode = false;

        CarChanged(CharacterManager.Instance.SelectedCharacter);
        GarageScene.Instance.SetGaragePlayerVisible(CharacterManager.Instance.SelectedCharacter.IsUnlocked || CharacterManager.Instance.SelectedCharacter.IAP);

        MKIAPManager.RegisterListener(this);
    }

    void IPurchaseListener.OnPurchaseSuccess(string itemName)
    {
        // Only the single IAP item is handled here. A zero step is skipped while a reveal is
        // already scrolling the carousel, and the scroll controller is refreshed in either case.
        if (itemName == "flashy_fashionista_iap")
        {
            if (!isScrollingToCharacter)
            {
                ChangeCharacter(0);
            }

            characterScrollController.ForceUpdate();
        }
    }

    protected override void OnHide()
    {
        // Guarded so that hiding does not throw when no SwipeManager instance exists.
        if (SwipeManager.Instance != null)
        {
            SwipeManager.Instance.OnSwipe.RemoveListener(Swipe);
        }

        MKIAPManager.UnregisterListener(this);

    }

    #endregion

    #region Button Callbacks

    /// <summary> Settings Button listener. </summary>
    public void SettingsPressed()
    {
        PanelManager.Instance.ShowPanel<SettingsPanel>();
    }

    /// <summary> More Games Button listener. </summary>
    public void MoreGamesPressed()
    {
        PanelManager.Instance.ShowPanel<MoreGamesPanel>();
    }

    private void Swipe(Point swipeDirection)
    {
        // The horizontal part of the swipe is passed straight through as the step.
        ChangeCharacter(swipeDirection.x);
    }

    public void LeftButtonPressed()
    {
        ChangeCharacter(1);
    }

    public void RightButtonPressed()
    {
        ChangeCharacter(-1);
    }

    private void UpdateNavigationButtons()
    {
        // Left hides at the first index and right at the last; with 6 characters, right hides at
        // index 5.
        leftNavigation.Hidden = CharacterManager.Instance.SelectedIndex <= 0;
        rightNavigation.Hidden = CharacterManager.Instance.SelectedIndex >= CharacterManager.Instance.Characters.Count - 1;
    }

    public void CarChanged(CharacterObject character)
    {
        carName.text = character.CharacterName;
        starRating.SetStarRating(character.Level);

        activeBoostImage.sprite = character.ActiveBoost.UISprite;
        SetActiveBoostText(character);
        passiveBoostImage.sprite = character.PassiveBoost.UISprite;
        passiveBoostText.text = character.PassiveBoost.CalculateBoostValue(character.Level).ToString("0%");

        abilities.SetActive(character.IsUnlocked);

        SetPlayIcon(character);

        // At max level a localized label replaces the piece counter; otherwise the counter reads
        // current over required, for example 3/10.
        if (character.IsMaxLevel)
        {
            puzzlePieceCountText.text = ScriptLocalization.Character.MaxLevel;
        }
        else
        {
            puzzlePieceCountText.text = character.CurrentPieceCount + "/" + character.PiecesRequired;
        }

        // Set before ViewPuzzle or HidePuzzle run, because both read Interactable to choose which
        // of the two buttons to show.
        garagePuzzleToggleButton.Interactable = character.IsUnlocked;
        // Unlocked or purchasable characters keep the view the user chose. Locked characters that
        // cannot be bought always get the puzzle view.
        if (character.IsUnlocked || character.IAP)
        {
            if (!puzzleMode)
            {
                HidePuzzle(true);
            }
            else
            {
                ViewPuzzle();
            }
        }
        else
        {
            ViewPuzzle();
        }

        UpdateNavigationButtons();
    }

    private void SetPlayIcon(CharacterObject character)
    {
        bool unlocked = character.IsUnlocked;
        bool iap = character.IAP;
        playIcon.SetActive(unlocked);
        // Play stays pressable for purchasable characters because PlayPressed turns that press
        // into a purchase. Debug mode enables play for any character.
        playButton.SetInteractableSilently(unlocked || iap || Game.DebugMode);
        lockedIcon.SetActive(!unlocked && !iap);
        iapIcon.SetActive(!unlocked && iap);
        iapOverlay.SetActive(!unlocked && iap);
        // The price label is refreshed on every redraw, even when the IAP icon is hidden.
        iapIcon.GetComponent<TextMeshProUGUI>().text = MKIAPManager.GetPriceForItem("flashy_fashionista_iap", false);
    }

    public void ChangeCharacter(int direction)
    {
        // CharacterManager chooses and returns the new index. The carousel and the puzzle boards
        // are both scrolled to it so they stay in step.
        int newIndex = CharacterManager.Instance.ChangeCharacter(direction);

        characterScrollController.ScrollToItem(newIndex);
        GarageScene.Instance.AnimateCharacterSwap();
        PanelManager.Instance.GetPanel<PuzzlePanel>().ScrollToItem(newIndex);
    }

    private void SetActiveBoostText(CharacterObject character, bool displayLastLevel = false)
    {
        int currentLevel = character.Level;
        // Steps back one level only when asked and the level is above 1, so level 1 never looks up
        // level 0. Level 4 with displayLastLevel reads level 3.
        int levelsBack = character.Level > 1 && displayLastLevel ? 1 : 0;
        int characterLevelLookup = currentLevel - levelsBack;
        activeBoostText.text = character.ActiveBoost.CalculateBoostValue(characterLevelLookup) + "s";
    }

    private void SetPassiveBoostText(CharacterObject character, bool displayLastLevel = false)
    {
        int currentLevel = character.Level;
        int levelsBack = character.Level > 1 && displayLastLevel ? 1 : 0;
        int characterLevelLookup = currentLevel - levelsBack;
        
        // The passive value is formatted as a whole percentage, so 0.15 becomes 15%.
        passiveBoostText.text = character.PassiveBoost.CalculateBoostValue(characterLevelLookup).ToString("0%");
    }

    private void SetPuzzleMode(bool mode)
    {
        puzzleMode = mode;
    }

    private void ViewPuzzle()
    {
        carDetails = CarDetails.Garage;
        // The puzzle button appears only for locked characters outside puzzle mode. The garage
        // button appears only for unlocked characters in puzzle mode.
        puzzleButton.SetActive(!garagePuzzleToggleButton.Interactable && !puzzleMode);
        garageButton.SetActive(garagePuzzleToggleButton.Interactable && puzzleMode);
        PanelManager.Instance.ShowPanel<PuzzlePanel>();
    }

    private void HidePuzzle(bool close = true)
    {
        // GarageButtonPressed passes IsUnlocked here, so a locked character stays on the puzzle
        // board.
        if(!close)
        {
            return;
        }
        carDetails = CarDetails.Puzzle;
        puzzleButton.SetActive(garagePuzzleToggleButton.Interactable);
        garageButton.SetActive(!garagePuzzleToggleButton.Interactable);
        PanelManager.Instance.GetPanel<PuzzlePanel>().Close();
    }

    public void PuzzleButtonPressed()
    {
        SetPuzzleMode(true);
        ViewPuzzle();
    }

    public void GarageButtonPressed()
    {
        SetPuzzleMode(false);
        HidePuzzle(CharacterManager.Instance.SelectedCharacter.IsUnlocked);
    }

    public void GaragePuzzleTogglePressed()
    {
        // Puzzle means the garage is currently showing, so the toggle opens the puzzle; otherwise
        // it goes back to the garage.
        if(carDetails == CarDetails.Puzzle)
        {
            SetPuzzleMode(true);
            ViewPuzzle();
        }
        else
        {
            SetPuzzleMode(false);
            HidePuzzle(CharacterManager.Instance.SelectedCharacter.IsUnlocked);
        }
    }
    
    public void ScrollToCharacter(CharacterObject character)
    {
        // Makes sure the main menu is visible before any reveal step plays.
        PanelManager.Instance.GetPanel<MainMenuPanel>().Show();

        // A new sequence is created only when none exists or the last one has finished. Otherwise
        // this reveal is appended to the pending one, so calls made during a reveal play in order.
        if (revealSequence == null || (!revealSequence.IsPlaying() && revealSequence.IsComplete()))
        {
            revealSequence = DOTween.Sequence();

            // The blocker and isScrollingToCharacter stay on until the whole queued sequence ends.
            // The completion handler then also nulls revealSequence so another reveal can start.
            UIBlocker.Instance.Enable(true);
			isScrollingToCharacter = true;

            revealSequence.onComplete += () =>
            {
                playButton.Hidden = false;
                levelUpParticleEffect.SetActive(false);
                UIBlocker.Instance.Enable(false);
                revealSequence = null;
                isScrollingToCharacter = false;
            };
        }

        int index = CharacterManager.Instance.Characters.FindIndex(c => c == character);
        // A character that is not in the list adds nothing.
        if (index >= 0)
        {
            // Each queued reveal switches to the puzzle view, plays the level-up steps, then
            // pauses 1 s before the next reveal.
            revealSequence.AppendCallback(PuzzleButtonPressed);
            revealSequence.Append(CharacterLevelUpSequence(index));
            revealSequence.AppendInterval(1f);
        }
    }

    /// <summary>
    /// Builds one reveal timeline: set the pre-reveal state, scroll to the character, shake and
    /// glow its puzzle board, switch to the garage with the level-up animation, then update the
    /// stars and punch the two boost badges.
    /// </summary>
    private Sequence CharacterLevelUpSequence(int index)
    {
        Sequence characterUnlockSequence = DOTween.Sequence();

        //Manaully update characters regardless.
        characterUnlockSequence.AppendCallback(() =>
        {
            // Runs at playback rather than when the sequence is built, so queued reveals select
            // their character when their turn comes. Boosts and stars show the previous level, and
            // for a first unlock the boost images and garage model stay hidden until later steps.
            CharacterManager.Instance.SelectedIndex = index;
            CharacterManager.Instance.SwitchSelectedCharacter();
            CarChanged(CharacterManager.Instance.SelectedCharacter);
            SetActiveBoostText(CharacterManager.Instance.SelectedCharacter, true);
            SetPassiveBoostText(CharacterManager.Instance.SelectedCharacter, true);
            GarageScene.Instance.SetGaragePlayerVisible(IsLevelUpSequence);
            activeBoostImage.gameObject.SetActive(IsLevelUpSequence);
            passiveBoostImage.gameObject.SetActive(IsLevelUpSequence);
            starRating.SetStarRating(LastLevel);
            playButton.Hidden = true;
        });

        //Give it a little time for GO activation to take hold
        characterUnlockSequence.AppendInterval(0.2f);

        characterUnlockSequence.AppendCallback(() =>
        {
            MKAudioManager.Play("ScrollWheel", "Sounds");
            characterScrollController.ScrollToItem(index, () =>
            {
            });
            PanelManager.Instance.GetPanel<PuzzlePanel>().ScrollToItem(index,
            () =>
            {
            });
        });

        characterUnlockSequence.AppendInterval(1f);

        characterUnlockSequence.AppendCallback(() =>
        {
            // The board is looked up at playback, so it matches the index scrolled to in the step
            // above.
            var currentPuzzleboard = PanelManager.Instance.GetPanel<PuzzlePanel>().GetPuzzleBoard(index);
            StartCoroutine(PlayUnlockSoundIE());
            characterUnlockSequence.Append(currentPuzzleboard.DOShakePosition(1.2f, new Vector3(15, 15, 0), 20, 120, false, false).SetEase(Ease.InCubic).OnComplete(PlayLevelUpEffect));
            characterUnlockSequence.Join(currentPuzzleboard.GetComponent<PuzzleBoard>().glowImage.DOFade(1f, 1.2f).OnComplete(() => currentPuzzleboard.GetComponent<PuzzleBoard>().glowImage.DOFade(0f, 0f)));
        });

        // Waits 1.2 s, the length of the board shake and glow fade.
        characterUnlockSequence.AppendInterval(1.2f);

        characterUnlockSequence.AppendCallback(() =>
        {
            // Goes back to the garage view and shows the new state. AnimateCharacterLevelUp
            // receives true for a first unlock.
            GarageButtonPressed();

            GarageScene.Instance.SetGaragePlayerVisible(true);
            GarageScene.Instance.SwitchCharacter();
            GarageScene.Instance.AnimateCharacterLevelUp(!IsLevelUpSequence);
            characterScrollController.RevealSelected();
            CharacterManager.Instance.SelectedCharacter.LevelChanged();
            CarChanged(CharacterManager.Instance.SelectedCharacter);
            MKAudioManager.Play("CharacterUnlock", "Sounds");
        });

        characterUnlockSequence.AppendInterval(1f);

        // After a 1 s pause the stars move from LastLevel to the current level.
        characterUnlockSequence.AppendCallback(() => starRating.SetStarRating(CharacterManager.Instance.SelectedCharacter.Level));

        characterUnlockSequence.AppendInterval(0.4f);
        characterUnlockSequence.AppendCallback(() =>
        {
            // A first unlock shows the hidden boost icon; a level-up refreshes the value to the
            // new level before the punch.
            if (!IsLevelUpSequence)
            {
                activeBoostImage.gameObject.SetActive(true);
            }
            else
            {
                SetActiveBoostText(CharacterManager.Instance.SelectedCharacter);
            }
        });

        // Each badge punch scales it by up to half its size over 0.35 s.
        characterUnlockSequence.Append(activeBoost.transform.DOPunchScale(Vector3.one * 0.5f, 0.35f, 5, 1));

        characterUnlockSequence.AppendCallback(() =>
        {
            if (!IsLevelUpSequence)
            {
                passiveBoostImage.gameObject.SetActive(true);
            }
            else
            {
                SetPassiveBoostText(CharacterManager.Instance.SelectedCharacter);
            }
        });

        characterUnlockSequence.Append(passiveBoost.transform.DOPunchScale(Vector3.one * 0.5f, 0.35f, 5, 1));

        return characterUnlockSequence;
    }

    private IEnumerator PlayUnlockSoundIE()
    {
        var audioSource = MKAudioManager.Play("UnlockCarSound", "Sounds");

        // Polls once per frame until the first clip stops, so the two sounds play back to back.
        while (audioSource.isPlaying)
        {
            yield return null;
        }

        MKAudioManager.Play("CharacterUnlock", "Sounds");
    }

    private void PlayLevelUpEffect()
    {
        // Switching the object off first makes switching it on restart the effect, even if it was
        // still active.
        levelUpParticleEffect.SetActive(false);
        levelUpParticleEffect.SetActive(true);
    }

    #endregion

    #region Power Up Panel

    public void BoostInfoButtonPressed()
    {
        PanelManager.Instance.ShowPanel<PowerUpPanel>();
    }

    #endregion
    
    #region Play Button

    public void PlayPressed()
    {
        // A locked, purchasable character starts the purchase. An unlocked character, or any
        // character in debug mode, starts the game and closes the menu. A locked character that
        // cannot be bought does nothing.
        if (!CharacterManager.Instance.SelectedCharacter.IsUnlocked && CharacterManager.Instance.SelectedCharacter.IAP)
        {
            MKIAPManager.PurchaseItem("flashy_fashionista_iap", OnPurchaseSuccessFlashyFashionista);
        }
        else if (CharacterManager.Instance.SelectedCharacter.IsUnlocked || Game.DebugMode)
        {
			Game.Instance.MainMenuPlay();
			Close();
        }
    }

    private void OnPurchaseSuccessFlashyFashionista(string iapName)
    {
        // After a purchase the character gets the normal reveal, plus a 1000-coin storm between
        // the two serialized points.
        PuzzleButtonPressed();
        ScrollToCharacter(PlayerManager.Instance.FlashyFashionista);
        CoinStorm.Instance.RunCoinStorm(1000, iapCoinStormOrigin, iapCoinStormDestination);
    }

    #endregion
    
    #region Debug Functions

    public void LevelUpSelectedCharacter()
    {
        // Ignored while a reveal is pending.
        if (revealSequence != null)
        {
            return;
        }
        PuzzleButtonPressed();
        CharacterManager.Instance.SelectedCharacter.LevelUp();
        ScrollToCharacter(CharacterManager.Instance.SelectedCharacter);
    }

    public void RevealTwoCharacters()
    {
        if (revealSequence != null)
        {
            return;
        }
        PuzzleButtonPressed();
        // Both reveals go into the same sequence, because the second ScrollToCharacter call finds
        // the first one unfinished and appends to it. Index 5 plays before index 3.
        CharacterManager.Instance.Characters[5].LevelUp();
        ScrollToCharacter(CharacterManager.Instance.Characters[5]);
        CharacterManager.Instance.Characters[3].LevelUp();
        ScrollToCharacter(CharacterManager.Instance.Characters[3]);
    }

    public override void OnBackButtonPressed()
    {
        // Yes runs Quit; No only closes the message.
        PanelManager.Instance.GetPanel<MessagePanel>().Show("Are you sure you want to quit?", Quit, MessagePanel.MessageType.YesNo);
    }

    private void Quit()
    {
        Application.Quit();
    }

    #endregion

    public enum CarDetails
    {
        Puzzle = 0,
        Garage = 1,
    }
}
