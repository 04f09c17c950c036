/*
 * Tests the rules the jobs rest on: the bounds on the echo's start time, how passes through the
 * start door are counted, switches toggling only on entry, the echo replaying switches and doors,
 * and messages shown once per run. Counts of printed lines tell one event from two.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and edge cases that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void SetStartTimeKeepsTheCountdownForMinusOneAndRaisesShortTimesToTheMinimum()
    {
        Load("Alpha Go");
        Wait(0.1f);
        var echo = Get<EchoController>("TheEcho");
        // Passing -1 keeps the start time at 10, and the echo still starts after the level's time.
        // Passing 1, below the minimum, is raised to minStartTime.
        echo.SetStartTime(-1);
        Assert.Equal(10, echo.startTime);
        Until(() => Output.Contains("[sound] player start"), KeyCode.W);
        Wait(Scenes.EchoStartTime + 0.1f);
        Assert.Contains("[sound] echo start", Output);
        echo.SetStartTime(1);
        Assert.Equal(echo.minStartTime, echo.startTime);
    }

    [Fact]
    public void StartDoorSecondPassResetsTheEchoAndAThirdStartsItAgain()
    {
        Load("Alpha Go");
        PassStart();
        // Backing out of the trigger and entering again is the second pass, after which no echo
        // starts. A third pass, walked on to z 4.6, starts it again.
        Until(() => Player.position.z < 3.3f, KeyCode.S);
        Until(() => Player.position.z > 3.6f, KeyCode.W);
        Wait(Scenes.EchoStartTime + 0.5f);
        Assert.DoesNotContain("[sound] echo start", Output);
        Until(() => Player.position.z < 3.3f, KeyCode.S);
        Until(() => Player.position.z > 4.6f, KeyCode.W);
        Wait(Scenes.EchoStartTime);
        Assert.Contains("[sound] echo start", Output);
    }

    [Fact]
    public void WalkingThroughASwitchTogglesOnlyOnEnteringAndTheEchoOnItBlocksNoEntry()
    {
        Load("Alpha Go");
        PassStart();
        Until(() => Player.position.z > 7.5f, KeyCode.W);
        Assert.Equal(1, Count("[sound] switch trigger"));
        Assert.False(A.IsDoorLocked());
        Assert.True(D.IsDoorLocked());
        // The echo stands on the switch past z 5.05, and the player backing onto it must still
        // count a second trigger.
        Until(() => EchoShown && Echo.position.z > 5.05f);
        Until(() => Player.position.z < 6.9f, KeyCode.S);
        Assert.Equal(2, Count("[sound] switch trigger"));
    }

    [Fact]
    public void EchoWalksThePathAtItsSpeedReplaysSwitchesAndJumpsThroughDoors()
    {
        Load("Alpha Go");
        ToGreen();
        Until(() => Player.position.z > 4.4f, KeyCode.W);
        Until(() => EchoShown);
        Wait(1);
        float z = Echo.position.z;
        Wait(1);
        // One second apart, the echo has moved 2 units in z. Its replay of the switch brings the
        // locked-unlocked count to four.
        Assert.Equal(z + 2, Echo.position.z, 1);
        Until(() => A.IsDoorLocked());
        Assert.Equal(4, Count("[sound] door locked-unlocked"));
        Assert.InRange(Echo.position.z, 4.5f, 6.5f);
        // Once the echo's x leaves 20, it has jumped through A and must stand at B's destination.
        Until(() => Echo.position.x != 20);
        Assert.True(Vector3.Distance(B.transform.Find("portal/destination").position, Echo.position) < 0.1f);
    }

    [Fact]
    public void DeadlockIsReportedAgainAfterAReset()
    {
        Load("Alpha Go");
        for (int run = 1; run <= 2; run++) {
            ToGreen();
            Until(() => Player.position.z > 4.4f, KeyCode.W);
            // The count must reach the run number, so the deadlock is reported again after
            // Restart.
            Until(() => Count("DEADLOCK DETECTED!") == run);
            Press(KeyCode.Escape);
            Click("Restart");
            Wait(0.1f);
        }
    }

    [Fact]
    public void FirstBreachIsShownOncePerRun()
    {
        Load("Alpha Go");
        PassStart();
        Until(() => Output.Contains("[sound] death"));
        PassStart();
        // After the death reset, a second pass starts the echo again. The level title shows, but
        // not the first-breach message.
        Until(() => Count("[sound] echo start") == 2);
        Assert.True(Shown("LevelTitle"));
        Assert.False(Shown("FirstBreachMessageTitle"));
    }
}
