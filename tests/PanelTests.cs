// PanelManager's stack of panels and the game's time scale, on plain panels added to the main
// scene's canvas beside the game's own; the message panel's messages and their callbacks.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PanelTests : Play
{
    /// <summary>
    /// Builds a bare panel under the PanelManager's transform with the given show type and pause
    /// flag; the test then calls ReloadAllPanels so that the manager takes these panels in.
    /// </summary>
    static Panel Add(string name, Panel.PanelShowType type, bool pauseTime)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(PanelManager.Instance.transform, false);
        var panel = go.AddComponent<Panel>();
        panel.panelShowType = type;
        panel.PauseTime = pauseTime;
        return panel;
    }

    [Fact]
    public void OrdinaryPanelsHideTheOnesBelowAndTimePausesFromTheTopDownToTheFirstOrdinary()
    {
        Launch();
        var paused = Add("Paused", Panel.PanelShowType.Normal, true);
        var plain = Add("Plain", Panel.PanelShowType.Normal, false);
        var modal = Add("Modal", Panel.PanelShowType.Modal, true);
        var always = Add("Always", Panel.PanelShowType.AlwaysShow, false);
        var manager = PanelManager.Instance;
        manager.ReloadAllPanels();
        // After the reload the always-shown panel is the active one, the game's HUD is not found,
        // and the added ordinary panel starts hidden.
        Assert.Same(always, manager.GetActivePanel());
        Assert.Null(Host.Find("Canvas/HUD"));
        Assert.False(paused.gameObject.activeSelf);

        paused.Show();
        Assert.Equal(0, Time.timeScale);
        // A second ordinary panel hides the first only by the next frame, keeps the always-shown
        // panel up, and brings time back, because the new top panel does not pause.
        plain.Show();
        host.Frame();
        Assert.False(paused.gameObject.activeSelf);
        Assert.True(always.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);

        // A modal opens over the ordinary panel without hiding it, and its pause flag stops time;
        // the back key closes it, and the unpaused ordinary panel then decides the time scale
        // again.
        modal.Show();
        Assert.True(plain.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);
        host.Back();
        Assert.False(modal.gameObject.activeSelf);
        Assert.Same(plain, manager.GetActivePanel());
        Assert.Equal(1, Time.timeScale);

        // Closing the top ordinary panel shows the one below it again at the frame's end.
        plain.Close();
        Assert.False(paused.gameObject.activeSelf);
        host.Frame();
        Assert.True(paused.gameObject.activeSelf);
        Assert.Same(paused, manager.GetActivePanel());
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void AMessageShownWhenTheLastOneIsAcknowledgedStaysUpWithItsOwnCallback()
    {
        LaunchPastTutorial();
        var panel = PanelManager.Instance.GetPanel<MessagePanel>();
        var messages = new List<string> { "One", "Two" };
        bool done = false;
        // The first callback runs once Two is acknowledged and shows the same list again with a
        // new callback; the panel must stay up for that list instead of closing, so taps three and
        // four acknowledge One and Two again before done is set.
        panel.Show(messages, () => panel.Show(messages, () => done = true));
        Tap("Canvas/Message/Okay");
        Tap("Canvas/Message/Okay");
        Assert.Contains("[Message] OK | One", Screen);
        Tap("Canvas/Message/Okay");
        Tap("Canvas/Message/Okay");
        Assert.True(done);
    }
}
