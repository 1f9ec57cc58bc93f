// Timer, the count behind the active boosts: counting down by the game's time, added time capped
// at the full time, and flashing in its last seconds.
using UnityEngine;
using Xunit;

public class TimerTests : Play
{
    [Fact]
    public void TimerCountsDownCapsAddedTimeAndFlashesInItsLastSeconds()
    {
        var timer = new Timer();
        int countingChanges = 0, flashingChanges = 0;
        timer.AddCountingListener(() => countingChanges++);
        timer.AddFlashingListener(() => flashingChanges++);
        // The asserts treat 5 as the full time that added time is capped at, and 2 as the window
        // of seconds in which flashing may happen.
        timer.Set(5, 2, 0.5f);
        timer.StartCounting();
        void Run(float seconds)
        {
            // Runs 0.05-second frames, 40 for two seconds, and before each Update checks that
            // flashing never starts before the last 2 seconds.
            for (int i = Mathf.RoundToInt(seconds / 0.05f); i > 0; i--)
            {
                Engine.Frame(0.05f);
                Assert.True(!timer.Flashing || timer.TimeLeft < 2);
                timer.Update();
            }
        }
        Run(2);
        Assert.Equal(3, timer.TimeLeft, 3);
        Assert.Equal(0, flashingChanges);
        // Adding 10 to the 3 seconds left stops at the full 5.
        timer.AddCount(10);
        Assert.Equal(5, timer.TimeLeft);
        Run(4);
        Assert.Equal(1, timer.TimeLeft, 3);
        Assert.True(timer.Counting);
        Assert.Equal(4, flashingChanges);
        // The last 1.1 seconds run past zero, so counting stops, flashing clears and time left
        // stays at 0. The two counting changes are the start and this stop, and adding time
        // afterwards starts counting again.
        Run(1.1f);
        Assert.False(timer.Counting);
        Assert.False(timer.Flashing);
        Assert.Equal(0, timer.TimeLeft);
        Assert.Equal(2, countingChanges);
        timer.AddCount(1);
        Assert.True(timer.Counting);
        Assert.Equal(1, timer.TimeLeft);
    }
}
