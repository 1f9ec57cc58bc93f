// Drives the host as a player would, one fresh world and saved-data folder a test.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "maze-tests", Guid.NewGuid().ToString("N"));
    protected Host host;

    protected Play()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        Console.SetError(TextWriter.Null);
        UnityEngine.Random.InitState(7);
    }

    /// <summary>Starts the host and goes through the terms and the notification prompt to the game.</summary>
    protected Host Launch(bool development = false, bool acceptNotifications = true)
    {
        host = new Host(development);
        if (Host.Find("Canvas/TOS") != null) Tap("Canvas/TOS/Accept");
        host.Wait(1.5f);
        if (Host.Find("Canvas/NotificationsPrompt") != null) Tap("Canvas/NotificationsPrompt/" + (acceptNotifications ? "Yes" : "No"));
        host.Wait(1);
        return host;
    }

    protected void Tap(string path) => Assert.Null(host.Tap(path));

    public void Dispose()
    {
        Assert.Empty(Engine.Exceptions);
    }
}
