using UnityEngine;
using Xunit;

public class LaunchTests : Play
{
    [Fact]
    public void FirstLaunchShowsTermsThenThePromptThenStartsTheTutorialRun()
    {
        host = new Host();
        Assert.Contains("[TOS]", host.Show());
        Tap("Canvas/TOS/Accept");
        Assert.Equal(1, PlayerPrefs.GetInt("TOS"));
        host.Wait(1.5f);
        Assert.Contains("[NotificationsPrompt]", host.Show());
        Tap("Canvas/NotificationsPrompt/Yes");
        host.Wait(1);
        string screen = host.Show();
        Assert.Contains("scene Main", screen);
        Assert.Contains("[HUD]", screen);
        Assert.Contains("notification 1000", screen);
    }
}
