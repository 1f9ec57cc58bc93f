// The main scene: the maze game with its player, garage, managers and the canvas of panels.
using System;
using System.Linq;
using TMPro;
using TorvaRa;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using static Build;

static partial class Scenes
{
    /// <summary>The full-screen blocker of UIBlocker; taps do nothing while it is on.</summary>
    public static GameObject Blocker;

    /// <summary>The tutorial's hand, shown while its scale is not zero.</summary>
    public static Transform Hand;

    static readonly string[] activeBoosts = { "Ghost", "ClearBoard", "JumpOver", "Magnet", "RunAway", "ActiveScoreMultiplier", "Snowfall", "Soundwave" };

    static (string, float, StateMachineBehaviour[]) State(string trigger, float length, params StateMachineBehaviour[] behaviours) => (trigger, length, behaviours);

    static StateMachineBehaviour Events(params (float, Action)[] events) => AnimationEvents.Of(events);

    /// <summary>A panel: shown and hidden by its animator, the hide ending in PanelHideBehaviour.</summary>
    static T Panel<T>(string name, Transform canvas, Panel.PanelShowType showType, bool pauseTime = false) where T : Panel
    {
        var go = Make(name, canvas, false);
        Animator(go, true, State("Show", 0.25f), State("Hide", 0.25f, ScriptableObject.CreateInstance<PanelHideBehaviour>()));
        return go.Add<T>("panelShowType", showType, "PauseTime", pauseTime);
    }

    /// <summary>A group of a post-game cell, shown and hidden by its animator's triggers; hidden in its default state.</summary>
    static Animator ContentGroup(string name, Transform parent, out Transform content)
    {
        var go = Make(name, parent);
        var c = Make("Content", go.transform, false);
        content = c.transform;
        Action show = () => c.SetActive(true), hide = () => c.SetActive(false);
        var animator = Animator(go, true, State("Hidden", 0, Events((0, hide))), State("Show", 0.25f, Events((0, show))),
            State("ShowInstant", 0, Events((0, show))), State("Hide", 0.25f, Events((1, hide))), State("HideInstant", 0, Events((0, hide))));
        animator.DefaultState = "Hidden";
        return animator;
    }

    static GameObject Rect(string name, Transform parent, float width, float height)
    {
        var go = Make(name, parent);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    public static void BuildMain()
    {
        var roots = new[] { BuildGame(), BuildGarage(), BuildCharacters(), Single<PlayerManager>(), BuildGacha(), BuildFTU(),
            Single<SettingsController>(), Single<MKNotificationManager>(), Single<ParseController>(), Single<PurchaseUpdater>(),
            Single<MainMenuDebug>(), BuildCanvas(), BuildHand() };
        foreach (var root in roots) root.SetActive(true);
    }

    static GameObject Single<T>() where T : MonoBehaviour
    {
        var go = Make(typeof(T).Name, ui: false);
        go.Add<T>();
        return go;
    }

    static CellMask Mask(string name) => new CellMask { prefabs = new[] { Prefab("Cells/" + name + "/Grass"), Prefab("Cells/" + name + "/Pavement") } };

    static GameObject BuildGame()
    {
        var game = Make("Game", ui: false);
        var camera = Make("GameCamera", game.transform, ui: false);
        camera.tag = "MainCamera";
        camera.Add<Camera>();
        var vcam = Make("GameVirtualCamera", game.transform, ui: false).Add<Cinemachine.CinemachineVirtualCamera>();
        var crash = Make("CrashVirtualCamera", game.transform, ui: false).Add<Cinemachine.CinemachineVirtualCamera>();

        var clouds = Make("Clouds", game.transform, ui: false);
        clouds.tag = Tag.Clouds;
        clouds.layer = Layer.Clouds;
        clouds.Add<BoxCollider>("size", new Vector3(60, 1, 1));
        clouds.Add<Clouds>();

        var player = Make("Player", game.transform, ui: false);
        player.tag = Tag.Player;
        player.layer = Layer.Player;
        player.Add<SphereCollider>("radius", 0.4f);
        player.Add<Rigidbody>("isKinematic", true);
        var p = player.Add<Player>();

        game.Add<Game>("road", Mask("Road"), "invalidRoad", Mask("InvalidRoad"), "invalidWall", Mask("InvalidWall"),
            "playerInstance", p, "gameCamera", camera, "gameCameraCinemachine", vcam, "crashCameraCinemachine", crash,
            "visibleRowsAbove", 20, "visibleRowsBelow", 6,
            "pelletPrefab", Prefab("Pickups/Pellet"), "powerPelletPrefab", Prefab("PowerPellets/Ghost"),
            "coinPickupPrefab", Prefab("Pickups/Coin"), "bigCoinPickupPrefab", Prefab("Pickups/BigCoin"),
            "bigPelletPickupPrefab", Prefab("Pickups/BigPellet"), "leftTunnelPrefab", Prefab("Cells/TunnelLeft"),
            "rightTunnelPrefab", Prefab("Cells/TunnelRight"), "sideCellPrefab", Prefab("Cells/Side"), "startCellPrefab", Prefab("Cells/Start"),
            "garageBackgroundMusic", Load<AudioClip>("Music/Garage"), "inGameIntroMusic", Load<AudioClip>("Music/InGameIntro"),
            "inGameMusic", Load<AudioClip>("Music/InGame"), "sfxCharacterFail", Load<AudioClip>("Sounds/fail"));
        game.Add<GameProps>();
        game.Add<SegmentTracker>();
        return game;
    }

    static GameObject BuildGarage()
    {
        var garage = Make("Garage", ui: false);
        var camera = Make("GarageCamera", garage.transform, ui: false).Add<Camera>();
        var car = Make("GaragePlayer", garage.transform, ui: false).Add<GaragePlayer>();
        garage.Add<GarageScene>("garageCamera", camera, "garagePlayerInstance", car);
        return garage;
    }

    static GameObject BuildCharacters()
    {
        var manager = Make("CharacterManager", ui: false);
        var powerups = Make("Powerups", manager.transform, ui: false);
        foreach (var boost in activeBoosts) Make(boost, powerups.transform, ui: false).Add<Powerup>();
        manager.Add<CharacterManager>("powerupParent", powerups.transform);
        return manager;
    }

    static GameObject BuildGacha()
    {
        var go = Make("GachaManager", ui: false);
        var weights = new[] { 1f, 1f, 0.5f, 0.5f, 0.5f, 2f };
        go.Add<GachaManager>("parameters", weights.Select(w => new GachaCharacterParameter { Weight = w }).ToArray(),
            "highestPriorityChance", 2f, "linearPoint", 0.5f, "duplicateRerollDecrement", 0.5f);
        return go;
    }

    static GameObject BuildFTU()
    {
        var go = Make("FTUManager", ui: false);
        go.Add<FTUManager>("ftuSteps", Resources.LoadAll<FTUStep>("FTU"));
        return go;
    }

    static GameObject BuildHand()
    {
        var go = Make("FTUHand", ui: false);
        Hand = Make("Hand", go.transform, ui: false).transform;
        go.Add<FTUHandManager>("hand", Hand);
        return go;
    }

    static GameObject BuildCanvas()
    {
        var canvas = Make("Canvas");
        var ui = Make("UICamera", canvas.transform, ui: false).Add<Camera>();
        canvas.Add<Canvas>("worldCamera", ui);
        Rect("SwipeArea", canvas.transform, 1080, 1920).Add<Touchable>().gameObject.Add<SwipeManager>();
        var t = canvas.transform;

        BuildHUD(t);
        var mainMenu = BuildMainMenu(t);
        BuildPuzzlePanel(t);
        BuildPostGame(t);
        BuildGachaPanel(t);

        var pause = Panel<PausePanel>("Pause", t, global::Panel.PanelShowType.Normal, true);
        Text("Title", pause.transform, "Paused");
        Button("Resume", pause.transform, pause.Close, "Resume");
        Button("EndGame", pause.transform, pause.EndGamePressed, "End Game");

        var message = Panel<MessagePanel>("Message", t, global::Panel.PanelShowType.Modal);
        var okay = Button("Okay", message.transform, message.OkayButtonPressed, "");
        var cancel = Button("Cancel", message.transform, message.CancelButtonPressed, "");
        message.Set("messageText", Text("Text", message.transform), "okayButton", okay.gameObject, "cancelButton", cancel.gameObject,
            "okayButtonText", okay.GetComponentInChildren<TextMeshProUGUI>(true), "cancelButtonText", cancel.GetComponentInChildren<TextMeshProUGUI>(true),
            "loadingSpinner", Text("Spinner", message.transform, "...").gameObject);

        var settings = Panel<SettingsPanel>("Settings", t, global::Panel.PanelShowType.Modal);
        Text("Title", settings.transform, term: "General/Settings");
        foreach (var (name, target) in new[] { ("Music", "MusicEnabled"), ("Sound", "SoundEnabled"), ("Notifications", "NotificationsEnabled") })
        {
            var on = Text("On", null, name + ": on").gameObject;
            var off = Text("Off", null, name + ": off").gameObject;
            var toggle = Button<ObservableToggleButton>(name, settings.transform, null, null, null,
                "enabledSprite", on, "disabledSprite", off, "observableTarget", target);
            on.transform.SetParent(toggle.transform, false);
            off.transform.SetParent(toggle.transform, false);
        }
        var language = Make("Language", settings.transform);
        language.Add<Dropdown>("captionText", Make("Caption", language.transform).Add<Text>());
        language.Add<I2.Loc.SetLanguageDropdown>();
        foreach (var name in new[] { "English", "Spanish" })
        {
            var button = Button(name, settings.transform, null, name);
            button.OnClickHandler.AddListener(button.gameObject.Add<I2.Loc.SetLanguage>("_Language", name).ApplyLanguage);
        }
        Button("Restore", settings.transform, settings.RestorePurchasesPressed, term: "SettingsPanel/RestorePurchases");
        Button("Close", settings.transform, settings.Close, "X");

        var moreGames = Panel<MoreGamesPanel>("MoreGames", t, global::Panel.PanelShowType.Modal);
        var games = Enum.GetNames(typeof(MoreGames));
        moreGames.Set("buttons", games.Select(g => (object)Button<MoreGamesButton>(g, moreGames.transform, null, g)).ToArray(),
            "websitesIOS", games.Select(g => "https://games.example/ios/" + g).ToArray(),
            "websitesAndroid", games.Select(g => "https://games.example/android/" + g).ToArray());
        Button("Close", moreGames.transform, moreGames.Close, "X");

        var powerUps = Panel<PowerUpPanel>("PowerUps", t, global::Panel.PanelShowType.Modal);
        powerUps.Set("activeBoostImage", Image("ActiveImage", powerUps.transform), "activeBoostName", Text("ActiveName", powerUps.transform),
            "activeBoostValue", Text("ActiveValue", powerUps.transform), "passiveBoostImage", Image("PassiveImage", powerUps.transform),
            "passiveBoostName", Text("PassiveName", powerUps.transform), "passiveBoostValue", Text("PassiveValue", powerUps.transform));
        Button("Close", powerUps.transform, powerUps.Close, "X");

        var coinStorm = Rect("CoinStorm", t, 1080, 1920).Add<CoinStorm>("coinPoolable", Prefab("UI/Coin"), "coinPurplePoolable", Prefab("UI/CoinPurple"),
            "coinStormSounds", new[] { "CoinStorm1", "CoinStorm2", "CoinStorm3" });

        var ads = Make("AdWatchTester", t);
        ads.Add<Image>();
        Text("Status", ads.transform);
        Button("WatchAd", ads.transform, null, "Watch Ad");
        var tester = ads.Add<AdWatchTester>("adNotAvailable", Color.black, "adReady", Color.white);
        ads.GetComponentInChildren<BetterButton>(true).OnClickHandler.AddListener(tester.WatchAd);
        ads.SetActive(Debug.isDebugBuild);

        var transition = Make("Transition", t);
        var doors = Animator(transition, true, State("Show", 0.4f), State("Closed", 0.6f, ScriptableObject.CreateInstance<TransitionPanelBehaviour>()));
        doors.AddState("Show", 0.4f, true, Events((1, () => doors.Play("Closed"))));
        transition.Add<TransitionPanel>();

        Blocker = Rect("Blocker", t, 1080, 1920);
        var blocker = Make("UIBlocker", t);
        Blocker.transform.SetParent(blocker.transform, false);
        blocker.Add<UIBlocker>("blocker", Blocker.Add<Touchable>());

        canvas.Add<PanelManager>();
        return canvas;
    }

    static void BuildHUD(Transform canvas)
    {
        var hud = Panel<InGameHUDPanel>("HUD", canvas, global::Panel.PanelShowType.Normal);
        var timer = Make("PowerupTimer", hud.transform, false);
        var powerupTimer = timer.Add<PowerupTimer>("powerupName", Text("Name", timer.transform), "powerupTimeText", Text("Time", timer.transform),
            "powerupBarImage", Image("Bar", timer.transform));
        hud.Set("powerupTimer", powerupTimer, "mainMenuButton", Button("MainMenu", hud.transform, hud.MainMenuPressed, "Menu"),
            "pauseButton", Button("Pause", hud.transform, hud.PausePressed, "||"));
    }

    static MainMenuPanel BuildMainMenu(Transform canvas)
    {
        var menu = Panel<MainMenuPanel>("MainMenu", canvas, global::Panel.PanelShowType.Normal);
        var m = menu.transform;
        var coins = Text("Coins", m);
        coins.gameObject.Add<ObserverText>();
        var stars = Make("Stars", m);
        for (int i = 0; i < CharacterObject.MaxLevel; i++)
        {
            var slot = Make("Star" + i, stars.transform);
            Make("Empty", slot.transform);
            Text("Full", slot.transform, "*");
        }
        var active = Make("ActiveBoost", m);
        var passive = Make("PassiveBoost", m);
        var iapIcon = Text("IAPIcon", m).gameObject;

        var scroller = Rect("CarScroller", m, 1080, 300);
        var content = Rect("Content", scroller.transform, 0, 300);
        var layout = content.Add<HorizontalLayoutGroup>("spacing", 20f);
        var item = Rect("Car", content.transform, 200, 200);
        var front = Image("Front", item.transform);
        var state = item.Add<Shadow>().gameObject.Add<NicerOutline>().gameObject.Add<CharacterState>("frontImage", front,
            "ui_grayscale", new Material((Shader)null) { name = "UI/Grayscale" });
        item.Add<CarContent>("characterState", state, "characterImage", Image("Image", item.transform), "front", front);
        var scroll = scroller.Add<CharacterScrollController>("viewPort", scroller.transform, "content", layout, "contentItem", item.transform);

        var puzzleButton = Button("PuzzleButton", m, menu.PuzzleButtonPressed, "Puzzle");
        var garageButton = Button("GarageButton", m, menu.GarageButtonPressed, "Garage");
        menu.Set("lockedIcon", Text("Locked", m, "Locked").gameObject, "playIcon", Text("PlayIcon", m, ">").gameObject, "iapIcon", iapIcon,
            "playButton", Button("Play", m, menu.PlayPressed, "Play"), "abilities", Make("Abilities", m),
            "levelUpParticleEffect", Make("LevelUpEffect", m), "coins", coins.GetComponent<ObserverText>(),
            "carName", Text("CarName", m), "starRating", stars.Add<StarRating>(),
            "activeBoost", active, "activeBoostImage", Image("Image", active.transform), "activeBoostText", Text("Value", active.transform),
            "passiveBoost", passive, "passiveBoostImage", Image("Image", passive.transform), "passiveBoostText", Text("Value", passive.transform),
            "iapOverlay", Make("IAPOverlay", m), "puzzlePieceCountText", Text("Pieces", m), "characterScrollController", scroll,
            "puzzleButton", puzzleButton.gameObject, "garageButton", garageButton.gameObject,
            "garagePuzzleToggleButton", Button("Toggle", m, menu.GaragePuzzleTogglePressed, "Puzzle/Garage"),
            "leftNavigation", Button("Left", m, menu.LeftButtonPressed, "<"), "rightNavigation", Button("Right", m, menu.RightButtonPressed, ">"),
            "iapCoinStormOrigin", Make("CoinStormOrigin", m).transform, "iapCoinStormDestination", coins.transform);
        Button("Settings", m, menu.SettingsPressed, term: "General/Settings");
        Button("MoreGames", m, menu.MoreGamesPressed, "More Games");
        Button("BoostInfo", m, menu.BoostInfoButtonPressed, "?");
        return menu;
    }

    /// <summary>A puzzle board with its four puzzles (2x2, 3x3, 4x4 and the tutorial's 2x1).</summary>
    static PuzzleBoard Board(string name, Transform parent)
    {
        var board = Rect(name, parent, 400, 400);
        var glow = Image("Glow", board.transform);
        var puzzles = new[] { ("2x2", 4), ("3x3", 9), ("4x4", 16), ("2x1", 2) }.Select(p =>
        {
            var puzzle = Make(p.Item1, board.transform, false);
            var pieces = Enumerable.Range(0, p.Item2).Select(i =>
            {
                var piece = Make("Piece" + i, puzzle.transform);
                Image("Locked", piece.transform);
                Image("Unlocked", piece.transform).gameObject.Add<Shadow>();
                return piece.Add<PuzzlePieceMode>();
            }).ToList();
            return puzzle.Add<Puzzle>("puzzlePieces", pieces);
        }).ToArray();
        return board.Add<PuzzleBoard>("boards", puzzles, "FTUHeight", 200f, "defaultHeight", 400f, "glowImage", glow);
    }

    static void BuildPuzzlePanel(Transform canvas)
    {
        var panel = Panel<PuzzlePanel>("Puzzle", canvas, global::Panel.PanelShowType.Modal);
        var viewport = Rect("Viewport", panel.transform, 1080, 500);
        var content = Rect("Content", viewport.transform, 0, 500);
        var layout = content.Add<HorizontalLayoutGroup>();
        var item = Rect("Item", content.transform, 500, 500);
        Board("Board", item.transform);
        panel.Set("puzzleScrollController", viewport.Add<PuzzleScrollController>("viewPort", viewport.transform, "content", layout, "contentItem", item.transform));
    }

    static PostGameCell Cell<T>(string name, Transform parent, params string[] groups) where T : PostGameCell
    {
        var cell = Make(name, parent);
        Animator(cell, true, State("Show", 0.25f));
        var animators = groups.Select(g => ContentGroup(g, cell.transform, out _)).ToArray();
        return cell.Add<T>("contentGroups", animators);
    }

    static void BuildPostGame(Transform canvas)
    {
        var panel = Panel<PostGamePanel>("PostGame", canvas, global::Panel.PanelShowType.Normal);
        var p = panel.transform;
        var row = Make("ScoreRow", p);
        Animator(row, true, State("Show", 0.25f));
        var coinBar = Make("CoinBar", p);

        var gift = Cell<PostGameGiftCell>("Gift", p, "Available", "Waiting", "Received");
        var g = gift.transform;
        gift.Set("claimButton", Button("Claim", g.Find("Available/Content"), ((PostGameGiftCell)gift).ClaimGiftButtonPressed, "Claim Gift"),
            "waitTimeText", Text("Wait", g.Find("Waiting/Content")), "rewardText", Text("Reward", g.Find("Received/Content")));

        var ad = Cell<PostGameAdCell>("Ad", p, "Available", "Watched");
        ad.Set("watchButton", Button("Watch", ad.transform.Find("Available/Content"), ((PostGameAdCell)ad).AdWatchButtonPressed, "Watch Ad"),
            "rewardText", Text("Reward", ad.transform.Find("Watched/Content")));

        var garage = Cell<PostGameGarageCell>("Garage", p, "Ready", "NeedCoins");
        garage.Set("garageButton", Button("Garage", garage.transform.Find("Ready/Content"), ((PostGameGarageCell)garage).GarageButtonPressed, "Garage"),
            "coinsRequiredText", Text("Needed", garage.transform.Find("NeedCoins/Content")));

        var iap = Cell<PostGameIAPCell>("Store", p, "Ready", "Unused");
        iap.Set("IAPButton", Button("Buy", iap.transform.Find("Ready/Content"), ((PostGameIAPCell)iap).IAPButtonPressed, "Buy the store car"),
            "IAPPrice", Text("Price", iap.transform.Find("Ready/Content")));

        panel.Set("scoreRowAnimator", row.GetComponent<Animator>(), "cells", new[] { gift, ad, garage, iap },
            "scoreText", Text("Score", row.transform), "bestScoreText", Text("Best", row.transform), "coinBar", coinBar.transform,
            "playButton", Button("Play", p, panel.PlayButtonPressed, "Play Again"));
    }

    static void BuildGachaPanel(Transform canvas)
    {
        var panel = Panel<GachaPurchasePanel>("Gacha", canvas, global::Panel.PanelShowType.Normal);
        var p = panel.transform;
        var coins = Text("Coins", p);
        coins.gameObject.Add<ObserverText>();
        var board = Board("Board", p);
        var pieces = Make("Pieces", p, false);
        var buttons = new GachaPieceButton[2];
        for (int i = 0; i < 2; i++)
        {
            var b = Button<GachaPieceButton>("Piece" + (i + 1), pieces.transform, null, null);
            var bt = b.transform;
            var copy = Rect("PieceSlot", bt, 100, 100);
            var image = Image("PieceImage", bt);
            var unlock = Make("UnlockEffect", bt).Add<ParticleSystem>();
            var open = Make("Open", bt);
            b.Set("puzzlePieceSlam", Load<AudioClip>("Sounds/PuzzlePieceSlam"), "disabledPiece", Text("Closed", bt, "?").gameObject,
                "enabledPiece", open, "duplicateObject", Text("Duplicate", bt, "Duplicate!").gameObject,
                "characterText", Text("Car", open.transform), "pieceImage", image, "pieceTransformCopy", copy.transform,
                "slideOutTransform", Rect("SlideOut", p, 100, 100).transform, "coinStormTarget", coins.transform, "unlockEffect", unlock);
            var button = b;
            Animator(b.gameObject, true, State("Clicked", 0.6f, Events((0.5f, button.Reveal), (1, button.Finish))));
            buttons[i] = b;
        }
        var animator = Animator(panel.gameObject, true, State("Show", 0.25f, Events((0, () => pieces.SetActive(false)))),
            State("Hide", 0.25f, ScriptableObject.CreateInstance<PanelHideBehaviour>()),
            State("Purchase", 1f, Events((0.2f, panel.PlayDoorOpenSFX), (1, () => pieces.SetActive(true)))));
        panel.Set("pieceButtons", buttons, "purchaseButton", Button("Buy", p, panel.PurchasePressed, "Buy (100 coins)"),
            "backButton", Button("Back", p, panel.Close, "<"), "animator", animator, "puzzle", board, "coinsText", coins.GetComponent<ObserverText>());
    }

    static Poolable Prefab(string path) => Load<Poolable>("Prefabs/" + path);
}
