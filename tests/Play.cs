// Drives the host as a player would, one fresh world and saved-data folder a test.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "maze-tests", Guid.NewGuid().ToString("N"));
    protected Host host;
    protected static readonly string[] tutorialSteps = { "ForceStartGame", "FirstSwipe", "ClaimFirstGift", "GoToGarage", "BuyGacha", "PressPiece" };

    protected Play()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        Engine.Reset();
        Console.SetError(TextWriter.Null);
        UnityEngine.Random.InitState(7);
        // A new device: nothing scheduled, English.
        UTNotifications.Manager.Instance.CancelAllNotifications();
        I2.Loc.LocalizationManager.CurrentLanguage = "English";
    }

    /// <summary>Starts a host as a new process would: no store listeners are left from an earlier one.</summary>
    Host NewHost(bool development)
    {
        foreach (var list in new[] { "eventsListeners", "listeners" })
            ((IList)typeof(TorvaRa.MKIAPManager).GetField(list, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        return host = new Host(development);
    }

    /// <summary>Starts the host and goes through the terms and the notification prompt to the game.</summary>
    protected Host Launch(bool development = false, bool acceptNotifications = true)
    {
        NewHost(development);
        if (Host.Find("Canvas/TOS") != null) Tap("Canvas/TOS/Accept");
        host.Wait(1.5f);
        if (Host.Find("Canvas/NotificationsPrompt") != null) Tap("Canvas/NotificationsPrompt/" + (acceptNotifications ? "Yes" : "No"));
        host.Wait(1);
        return host;
    }

    /// <summary>Saves the progress of a player who has finished the tutorial before, with these coins.</summary>
    protected static void SavePastTutorial(int coins = 0)
    {
        foreach (var step in tutorialSteps) PlayerPrefs.SetInt("FTU_CompletedStep_" + step, 1);
        PlayerPrefs.SetInt("TOS", 1);
        PlayerPrefs.SetInt("Notifications_PromptDisplayed", 1);
        PlayerPrefs.SetInt("Player_Coins", coins);
        PlayerPrefs.Save();
    }

    /// <summary>Launches a player who has finished the tutorial before, with these saved coins.</summary>
    protected Host LaunchPastTutorial(int coins = 0, bool development = false)
    {
        SavePastTutorial(coins);
        NewHost(development);
        host.Wait(1);
        return host;
    }

    /// <summary>
    /// Runs the built host in a process of its own on this test's saved-data folder, fed these
    /// commands, and returns what it printed. Culture-invariant, so "0.5" reads as a number on any
    /// machine.
    /// </summary>
    protected string RunHostProcess(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
        };
        start.Environment["GAME_DATA_PATH"] = dataPath;
        start.Environment["DOTNET_SYSTEM_GLOBALIZATION_INVARIANT"] = "1";
        using (var game = Process.Start(start))
        {
            game.BeginErrorReadLine();
            foreach (var command in commands) game.StandardInput.WriteLine(command);
            game.StandardInput.Close();
            string output = game.StandardOutput.ReadToEnd();
            game.WaitForExit();
            return output;
        }
    }

    protected void Tap(string path) => Assert.Null(host.Tap(path));
    protected string Screen => host.Show();
    protected static Point PlayerPoint => Player.Instance.Point;

    /// <summary>From the main menu into a run, through the doors.</summary>
    protected void StartRun()
    {
        Tap("Canvas/MainMenu/Play");
        host.Wait(1.5f);
        Assert.True(Game.Instance.IsInputEnabled);
    }

    /// <summary>Waits for the run to end and the post-game screen to come up.</summary>
    protected void WaitForPostGame(float seconds = 60)
    {
        for (float t = 0; t < seconds && Host.Find("Canvas/PostGame") == null; t += 0.5f) host.Wait(0.5f);
        host.Wait(1);
        Assert.NotNull(Host.Find("Canvas/PostGame"));
    }

    /// <summary>
    /// Steers the car along the road to a row this far above it, swiping at each turn, the way a
    /// player reads the maze ahead; stops early if the run ends.
    /// </summary>
    protected void DriveUp(int rows, float seconds = 30)
    {
        int target = PlayerPoint.z + rows;
        Point last = Point.zero;
        for (int frame = 0; frame < seconds * 60 && PlayerPoint.z < target && (Game.Instance.IsPlaying || frame < 5); frame++)
        {
            Vector3 offset = Player.Instance.transform.localPosition - (Vector3)PlayerPoint;
            var from = PlayerPoint + new Point(Math.Sign(Mathf.Round(offset.x * 2)), Math.Sign(Mathf.Round(offset.z * 2)));
            Point step = FirstStep(from, Math.Min(target, PlayerPoint.z + 12)) - from;
            if (step != Point.zero && step != last)
            {
                Assert.Null(host.Swipe(step == Point.up ? "up" : step == Point.down ? "down" : step == Point.left ? "left" : "right"));
                last = step;
            }
            else host.Frame();
        }
    }

    // Breadth-first over road cells to the nearest cell of the target row; the first cell after from.
    static Point FirstStep(Point from, int targetRow)
    {
        var grid = Game.Instance.Grid;
        var came = new Dictionary<(int, int), Point> { [(from.x, from.z)] = from };
        var queue = new Queue<Point>();
        queue.Enqueue(from);
        while (queue.Count > 0)
        {
            var p = queue.Dequeue();
            if (p.z >= targetRow)
            {
                while (came[(p.x, p.z)] != from) p = came[(p.x, p.z)];
                return p;
            }
            foreach (var d in new[] { Point.up, Point.left, Point.right, Point.down })
            {
                var n = p + d;
                if (n.x < 0 || n.x >= Grid.Columns || n.z > targetRow + 2 || !grid[n].isRoad || came.ContainsKey((n.x, n.z))) continue;
                came[(n.x, n.z)] = p;
                queue.Enqueue(n);
            }
        }
        return from;
    }

    public void Dispose()
    {
        Assert.Empty(Engine.Exceptions);
    }
}
