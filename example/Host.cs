// The host: does the engine's part for the game's scripts. It sets the build settings, registers
// the layers, prefabs and the two scenes, runs the start-up methods, loads the splash scene and
// runs frames at 60 a second. The player's commands (taps, swipes, dropdown picks, the back key,
// waits, IMGUI buttons, pausing) are its public methods, and Show prints the screen as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

public class Host
{
    public const float FrameTime = 1f / 60;

    public Host(bool development = false)
    {
        Engine.Reset();
        Application.version = "1.0";
        Debug.isDebugBuild = development;
        var layers = new[] { "Player", "Enemy", "Pickup", "Clouds", "PlayerIgnoreEnemy", "EnemyIgnorePlayer" };
        for (int i = 0; i < layers.Length; i++) Engine.RegisterLayer(8 + i, layers[i]);
        Prefabs.Register();
        Engine.RunRuntimeInitializeMethods(typeof(Game).Assembly);
        Engine.RegisterScene("Splash", Scenes.BuildSplash);
        Engine.RegisterScene("Main", Scenes.BuildMain);
        Engine.LoadScene("Splash");
        Frame();
    }

    public void Frame() => Engine.Frame(FrameTime);

    /// <summary>True while the UI blocker takes every tap.</summary>
    public static bool Blocked => Scenes.Blocker != null && Scenes.Blocker.activeInHierarchy;

    public void Wait(float seconds)
    {
        for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0 && !Engine.QuitRequested; i--) Frame();
    }

    /// <summary>The active object at this hierarchy path ("Canvas/MainMenu/Play"), or null.</summary>
    public static GameObject Find(string path)
    {
        var parts = path.Split('/');
        var root = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.parent == null && t.gameObject.name == parts[0]);
        var t = parts.Length == 1 ? root : root?.Find(string.Join("/", parts.Skip(1)));
        return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
    }

    /// <summary>A touch on the UI object: pointer down, then the click, as the event system sends them.</summary>
    public string Tap(string path)
    {
        var go = Find(path);
        if (go == null) return "no such object: " + path;
        if (Blocked) return "blocked";
        var e = new PointerEventData(null) { position = go.transform.position };
        ExecuteEvents.ExecuteHierarchy(go, e, ExecuteEvents.pointerDownHandler);
        Frame();
        ExecuteEvents.ExecuteHierarchy(go, e, ExecuteEvents.pointerClickHandler);
        Frame();
        return null;
    }

    /// <summary>A fast drag over the swipe area, a few frames long.</summary>
    public string Swipe(string direction)
    {
        var step = direction switch
        {
            "up" => new Vector2(0, 120), "down" => new Vector2(0, -120),
            "left" => new Vector2(-120, 0), "right" => new Vector2(120, 0), _ => (Vector2?)null
        };
        if (step == null) return "no such direction: " + direction;
        var area = SwipeManager.Instance.gameObject;
        var e = new PointerEventData(null) { position = new Vector2(Screen.width / 2f, Screen.height / 2f) };
        ExecuteEvents.Execute(area, e, ExecuteEvents.beginDragHandler);
        for (int i = 0; i < 3; i++)
        {
            e.position += step.Value;
            ExecuteEvents.Execute(area, e, ExecuteEvents.dragHandler);
            Frame();
        }
        ExecuteEvents.Execute(area, e, ExecuteEvents.endDragHandler);
        Frame();
        return null;
    }

    /// <summary>Opens the dropdown at the path and taps the option with this text.</summary>
    public string Pick(string path, string option)
    {
        var dropdown = Find(path)?.GetComponent<UnityEngine.UI.Dropdown>();
        if (dropdown == null) return "no dropdown at: " + path;
        if (Blocked) return "blocked";
        int index = dropdown.options.FindIndex(o => o.text == option);
        if (index < 0) return "no such option: " + option;
        dropdown.value = index;
        Frame();
        return null;
    }

    public void Back()
    {
        Engine.PressKey(KeyCode.Escape);
        Frame();
    }

    /// <summary>Presses the IMGUI button with this label (line breaks as spaces).</summary>
    public string Gui(string label)
    {
        Frame();
        if (!Engine.GUILabels.Contains("[" + label + "]")) return "no such button: " + label;
        Engine.PressGUI(label);
        Frame();
        return null;
    }

    public void Pause()
    {
        Engine.SendApplicationPause(true);
        Engine.SendApplicationFocus(false);
        Frame();
    }

    public void Resume()
    {
        Engine.SendApplicationFocus(true);
        Engine.SendApplicationPause(false);
        Frame();
    }

    public void Quit() => Application.Quit();

    /// <summary>The texts shown under the object; a hidden button shows nothing.</summary>
    public static IEnumerable<string> Texts(GameObject go) =>
        go.GetComponentsInChildren<TMPro.TMP_Text>().Where(t => !(t.GetComponentInParent<BetterButton>()?.Hidden ?? false)).Select(t => t.text)
            .Concat(go.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text))
            .Where(t => !string.IsNullOrEmpty(t));

    /// <summary>The screen as text.</summary>
    public string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine("scene " + Engine.SceneName + (Blocked ? " (blocked)" : ""));
        // The panels, or on the splash screen the canvas' children.
        var canvas = UnityEngine.Object.FindObjectOfType<Canvas>();
        foreach (Transform child in canvas.transform)
            if (child.gameObject.activeInHierarchy && (PanelManager.Instance == null || child.GetComponent<Panel>() != null))
                sb.AppendLine("[" + child.name + "] " + string.Join(" | ", Texts(child.gameObject)));
        if (Engine.GUILabels.Count > 0) sb.AppendLine("gui " + string.Join(" ", Engine.GUILabels));
        if (Game.Instance != null && Player.Instance != null && Game.Instance.IsInGame) Maze(sb);
        if (PlayerManager.Instance != null)
            sb.AppendLine($"score {Game.Instance.Score}  coins {PlayerManager.Instance.PlayerCoins}  best {PlayerManager.Instance.HighScore}");
        if (Scenes.Hand != null && Scenes.Hand.localScale != Vector3.zero && Player.Instance != null)
        {
            Vector3 offset = Scenes.Hand.position - Player.Instance.transform.position;
            sb.AppendLine($"hand {Mathf.RoundToInt(offset.x)} {Mathf.RoundToInt(offset.z)}");
        }
        var boost = CharacterManager.Instance?.ActiveBoostPowerup;
        if (boost != null && boost.Timer.Counting) sb.AppendLine($"boost {boost.name} {boost.Timer.TimeLeft:0.0}s");
        foreach (var n in UTNotifications.Manager.Instance.Scheduled)
            sb.AppendLine($"notification {n.id} \"{n.title}\" \"{n.text}\" at {n.dueTime:u}" + (n.repeatSeconds > 0 ? $" every {n.repeatSeconds}s" : ""));
        if (Engine.PlayedSounds.Count > 0) sb.AppendLine("sounds " + string.Join(" ", Engine.PlayedSounds));
        Engine.PlayedSounds.Clear();
        return sb.ToString();
    }

    static readonly Dictionary<string, char> pickupChars = new Dictionary<string, char>
    {
        { Tag.Pellet, '.' }, { Tag.BigPellet, 'o' }, { Tag.Coin, '$' }, { Tag.BigCoin, 'S' }, { Tag.PowerPellet, '*' }
    };

    static readonly Dictionary<string, char> enemyChars = new Dictionary<string, char>
    {
        { nameof(DumbEnemy), 'd' }, { nameof(DownEnemy), 'v' }, { nameof(ChargeEnemy), 'c' }, { nameof(SleepEnemy), 'z' }, { nameof(TeethEnemy), 't' }
    };

    // The maze rows around the player, top row first: # wall, pickups, E enemies, P the player,
    // ~ the clouds' row and below.
    static void Maze(StringBuilder sb)
    {
        var game = Game.Instance;
        Point player = Player.Instance.Point;
        var enemies = new Dictionary<Point, char>(new PointComparer());
        foreach (var e in game.Enemies) enemies[e.Point] = enemyChars[e.GetType().Name];
        float clouds = game.GetComponentInChildren<Clouds>().transform.localPosition.z;
        for (int z = player.z + 10; z >= Math.Max(0, player.z - 4); z--)
        {
            var row = new char[Grid.Columns];
            for (int x = 0; x < Grid.Columns; x++)
            {
                var p = new Point(x, z);
                GridCell cell = game.Grid[p];
                row[x] = !cell.isRoad ? '#' : cell.pickup != null && cell.pickup.gameObject.activeSelf && pickupChars.TryGetValue(cell.pickup.tag, out var c) ? c : ' ';
                if (enemies.TryGetValue(p, out var e)) row[x] = e;
                if (p == player) row[x] = 'P';
                if (z <= clouds) row[x] = '~';
            }
            sb.Append(z.ToString().PadLeft(5)).Append(' ').AppendLine(new string(row));
        }
    }

    class PointComparer : IEqualityComparer<Point>
    {
        public bool Equals(Point a, Point b) => a == b;
        public int GetHashCode(Point p) => p.x * 7919 + p.z;
    }
}
