/*
 * Plays each job of the game from start to end. Every test loads a scene through the base class's
 * helpers, drives the player by holding keys until a position or a printed line appears, and then
 * checks the scene, the HUD texts, the door locks and the portal renderers. Sounds and game
 * messages are read as lines from the captured console output. The walk PassStart, then ToGreen,
 * is shared by many tests, so their checks start from the same positions in Red and Green.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VideoGlitches;
using StandIn;
using Xunit;
using ZenFulcrum.Portal;

/// <summary>One test for each job of the game, played from the scene where the job starts.</summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Reads the four texts of a title panel in a fixed order: left header, right header, main
    /// text, extra text. That order matches the expected arrays in the level-title assertions.
    /// </summary>
    static string[] Texts(string title) => new[] { "Header/Left/Text", "Header/Right/Text", "Content/Panel/MainText", "Content/Panel/ExtraText" }
        .Select(p => GameObject.Find(title).transform.Find(p).GetComponent<Text>().text).ToArray();

    [Fact]
    public void CompanyTitleFadesInThenToWhiteAndLoadsTheTitleScreen()
    {
        Load("CompanyTitle");
        Wait(1.5f);
        Assert.False(Get<Image>("ScreenFader").enabled);
        // At 2.6 seconds the fade to white has begun but the scene is still the company title. The
        // title screen is expected within another half second, by 3.1.
        Wait(1.1f);
        Assert.Equal("CompanyTitle", Scene);
        Assert.True(Get<Image>("ScreenFader").enabled);
        Wait(0.5f);
        Assert.Equal("TitleScreen", Scene);
    }

    [Fact]
    public void TitleScreenFreesTheCursorAndPlayDemoLoadsTheFirstLevel()
    {
        Load("TitleScreen");
        // The cursor is locked first, so the next check shows that the title screen itself frees
        // it.
        Cursor.lockState = CursorLockMode.Locked;
        Wait(0.1f);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Click("PlayDemo");
        Wait(1);
        Assert.Equal("Alpha Go", Scene);
    }

    [Fact]
    public void LevelStartShowsItsTitleAndHandsTheLevelOn()
    {
        Load("Gamma Ray");
        // Gamma Ray is loaded directly as the level-start scene. Within five seconds it must print
        // the level-complete sound and fill the unlock panel's four texts.
        Wait(5);
        Assert.Contains("[sound] level complete", Output);
        Assert.Equal(new[] { "三", "UNLOCKED", "Gamma Ray", "伽马射线" }, Texts("LevelCompleteTitle"));
        Assert.True(Get<Image>("InfoRun").enabled);
        // The echo's start time must come from the level's value, and the mid room portal must
        // lead to the start door's destination.
        Assert.Equal(Scenes.EchoStartTime, Get<EchoController>("TheEcho").startTime);
        Assert.Equal(StartDoor.transform.Find("portal/destination"), Get<Portal>("portalFrame/portal").destination);

        // The level is loaded with SceneManager directly rather than through Load. The display
        // rounds remaining time up: 600 - 3.5 = 596.5 seconds must show as 09:57.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Alpha Go");
        Wait(3.5f);
        Assert.Equal("09:57", Timer);
        Assert.True(Shown("StartMessageTitle"));
        Assert.True(Get<Image>("InfoMove").enabled && Get<Image>("InfoLook").enabled);
    }

    [Fact]
    public void CountdownShowsMinutesAndSecondsAndEndsTheGameAtZero()
    {
        Load("Alpha Go");
        // Waiting 540.3 seconds leaves 59.7, which must show as 01:00. Another 60 seconds passes
        // zero and ends the game.
        Wait(600 - 59.7f);
        Assert.Equal("01:00", Timer);
        Wait(60);
        Assert.Equal("00:00", Timer);
        Assert.True(Shown("TimesUpMessageTitle"));
        Assert.False(Controls);
        // Once time is up, Escape must no longer open the pause menu.
        Press(KeyCode.Escape);
        Assert.False(Shown("PauseMenu"));
    }

    [Fact]
    public void EscapePausesAndResumesTakingTwoSecondsOff()
    {
        Load("Alpha Go");
        Wait(1);
        var seconds = Get<Text>("TextSeconds");
        Press(KeyCode.Escape);
        Assert.True(Shown("PauseMenu"));
        Assert.False(Shown("CountDownTimer"));
        Assert.False(Controls);
        Assert.Equal(0, Time.timeScale);
        // With timeScale at 0 the clock stands still during these two seconds.
        Wait(2);
        Press(KeyCode.Escape);
        Assert.False(Shown("PauseMenu"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(Controls);
        // One second in, the display reads 59. Reading 57 after resuming is the two seconds that
        // pausing takes off.
        Assert.Equal("57", seconds.text);
    }

    [Fact]
    public void RestartPutsTheLevelBackAsItStarted()
    {
        Load("Alpha Go");
        ToGreen();
        // Restart is clicked after the walk into Green, so each check below compares against a
        // level the walk has changed.
        Press(KeyCode.Escape);
        Click("Restart");
        Wait(0.1f);
        Assert.Contains("[sound] ambient stops", Output);
        Assert.Equal(Vector3.zero, Player.position);
        Assert.False(EchoShown);
        Assert.True(Controls);
        Assert.False(StartDoor.IsDoorLocked());
        Assert.True(A.IsDoorLocked() && B.IsDoorLocked());
        Assert.False(D.IsDoorLocked());
    }

    [Fact]
    public void QuitFadesToTheTitleScreenAndClearsTheFirstBreach()
    {
        // Quitting once before any breach and once after checks that the first-breach message
        // shows on the next play. That play starts from Load the first time and from PlayDemo the
        // second time.
        Load("Alpha Go");
        Press(KeyCode.Escape);
        Click("Quit");
        Wait(1);
        Assert.Equal("TitleScreen", Scene);
        Load("Alpha Go");
        PassStart();
        Until(() => EchoShown);
        // Exactly one echo start sound must be printed in this run.
        Assert.Equal(1, Count("[sound] echo start"));
        Assert.True(Shown("FirstBreachMessageTitle"));
        Press(KeyCode.Escape);
        Click("Quit");
        Wait(1);
        Assert.Equal("TitleScreen", Scene);
        Click("PlayDemo");
        Wait(1);
        PassStart();
        Until(() => EchoShown);
        Assert.True(Shown("FirstBreachMessageTitle"));
    }

    [Fact]
    public void MidRoomPortalLandsAtTheStartDoorAndLocksIt()
    {
        Load("Alpha Go");
        // Crossing x 19 is the mid room portal's jump. The player must land within 0.2 of the
        // start door's destination.
        Until(() => Player.position.x > 19, KeyCode.W);
        Assert.True(Vector3.Distance(StartDoor.transform.Find("portal/destination").position, Player.position) < 0.2f);
        Assert.True(StartDoor.IsDoorLocked());
        // Only the portals of Red's doors, the start door and A, render. B in Green and D in Blue
        // stay hidden.
        Assert.True(StartDoor.PortalCtrl.GetComponent<Renderer>().enabled && A.PortalCtrl.GetComponent<Renderer>().enabled);
        Assert.False(B.PortalCtrl.GetComponent<Renderer>().enabled || D.PortalCtrl.GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void StartDoorStartsTheLevelAndTheEchoCountdown()
    {
        Load("Alpha Go");
        // Walking stops at the start door's trigger, which prints the player-start sound.
        Until(() => Output.Contains("[sound] player start"), KeyCode.W);
        Assert.Contains("[sound] ambient", Output);
        Assert.Equal(new[] { "一", "LEVEL 1", "Alpha Go", "阿尔法狗" }, Texts("LevelTitle"));
        // Waiting 0.1 short of the echo's start time and then 0.1 past it brackets the moment the
        // echo must begin.
        Wait(Scenes.EchoStartTime - 0.1f);
        Assert.DoesNotContain("[sound] echo start", Output);
        Wait(0.2f);
        Assert.Contains("[sound] echo start", Output);
    }

    [Fact]
    public void EchoStartsAfterTheLevelsTimeAndWalksThePlayersPath()
    {
        Load("Alpha Go");
        PassStart();
        Wait(Scenes.EchoStartTime);
        Assert.Contains("[sound] echo start", Output);
        Assert.Contains("[sound] start glitch", Output);
        Assert.True(EchoShown);
        Assert.True(Shown("FirstBreachMessageTitle"));
        // The echo replays the player's path from its start. It stands on the same x of 20, to two
        // decimals, but behind the player in z.
        Assert.Equal(20, Echo.position.x, 2);
        Assert.True(Echo.position.z < Player.position.z);
    }

    [Fact]
    public void EchoCatchingThePlayerResetsTheLevel()
    {
        Load("Alpha Go");
        ToGreen();
        // No keys are held, so the player waits in Green until the echo reaches them and the death
        // sound prints. The reset puts A back to locked.
        Until(() => Output.Contains("[sound] death"));
        Assert.Equal(Vector3.zero, Player.position);
        Assert.False(EchoShown);
        Assert.True(A.IsDoorLocked());
    }

    [Fact]
    public void SwitchTogglesTheDoorsLeadingIntoItsColourAndAgainWhenSteppedOff()
    {
        Load("Alpha Go");
        PassStart();
        // Stepping onto the switch unlocks A and locks D, while B and C in Green stay locked.
        // Backing off with S toggles A and D back.
        Until(() => !A.IsDoorLocked(), KeyCode.W);
        Assert.Contains("[sound] switch trigger", Output);
        Assert.Contains("[sound] door locked-unlocked", Output);
        Assert.True(D.IsDoorLocked());
        Assert.True(B.IsDoorLocked() && C.IsDoorLocked());
        Until(() => A.IsDoorLocked(), KeyCode.S);
        Assert.False(D.IsDoorLocked());
    }

    [Fact]
    public void LockedDoorStopsThePlayerAndSoundsWhenWalkedUpTo()
    {
        Load("Alpha Go");
        ToGreen();
        Until(() => Player.position.z > 2, KeyCode.W);
        Assert.DoesNotContain("[sound] locked door", Output);
        // Backing toward the locked door B must sound it. Holding S a further second shows the
        // door keeps the player on x 30 and more than half a unit past B in z.
        Until(() => Output.Contains("[sound] locked door"), KeyCode.S);
        Host.Hold(1, KeyCode.S);
        Assert.Equal(30, Player.position.x, 2);
        Assert.True(Player.position.z > B.transform.position.z + 0.5f);
    }

    [Fact]
    public void OpenDoorLeadsToItsConnectedDoorWhoseCorridorAloneRenders()
    {
        Load("Alpha Go");
        ToGreen();
        // Passing through A must put the player at B's destination. After that, only the portals
        // of Green's doors, B and C, render.
        Assert.True(Vector3.Distance(B.transform.Find("portal/destination").position, Player.position) < 0.2f);
        Assert.Contains("[sound] breach door", Output);
        Assert.True(B.PortalCtrl.GetComponent<Renderer>().enabled && C.PortalCtrl.GetComponent<Renderer>().enabled);
        Assert.False(A.PortalCtrl.GetComponent<Renderer>().enabled || D.PortalCtrl.GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void DeadlockShowsTheRestartHintOnce()
    {
        Load("Alpha Go");
        ToGreen();
        // Past z 4.4 in Green the game reports a deadlock. The line must be printed once and still
        // be counted once a second later.
        Until(() => Player.position.z > 4.4f, KeyCode.W);
        Until(() => Get<Image>("InfoRestart").enabled);
        Assert.Equal(1, Count("DEADLOCK DETECTED!"));
        Wait(1);
        Assert.Equal(1, Count("DEADLOCK DETECTED!"));
    }

    [Fact]
    public void EchoNearingThePlayerGlitchesTheScreen()
    {
        Load("Alpha Go");
        PassStart();
        Until(() => Player.position.z > 4.6f, KeyCode.W);
        Until(() => EchoShown);
        var shift = Get<VideoGlitchShift>("Main Camera");
        var amplitudes = new System.Collections.Generic.List<float>();
        // Amplitudes are recorded each frame until the echo hides. The entry before the last is
        // taken as the nearest approach; it must exceed 0.4 and the value ten frames earlier.
        while (EchoShown) {
            Host.Frame();
            amplitudes.Add(shift.amplitude);
        }
        Assert.Contains(Enumerable.Range(1, 5), i => Output.Contains("[sound] glitch" + i));
        var nearest = amplitudes[amplitudes.Count - 2];
        Assert.True(nearest > 0.4f && nearest > amplitudes[amplitudes.Count - 12]);
        // A tenth of a second after the echo is gone, both camera effects must be back at zero.
        Wait(0.1f);
        Assert.Equal(0, shift.amplitude);
        Assert.Equal(0, Get<VideoGlitchSpectrumOffset>("Main Camera").strength);
    }

    [Fact]
    public void EndDoorLoadsTheNextLevelAndAfterTheLastEndsTheDemo()
    {
        Load("Alpha Go");
        ToGreen();
        // Alpha Go's end door leads to Beta Test. Gamma Ray, loaded next as the last level, plays
        // the demo-complete sound instead.
        Until(() => Scene == "Beta Test", KeyCode.W);
        Load("Gamma Ray");
        ToGreen();
        Until(() => Output.Contains("[sound] demo complete"), KeyCode.W);
        Assert.False(EchoShown);
        Wait(1.5f);
        Assert.True(Shown("EndMessageTitle"));
        // Escape is ignored on the end message, and the title screen follows within a second.
        Press(KeyCode.Escape);
        Assert.False(Shown("PauseMenu"));
        Wait(1);
        Assert.Equal("TitleScreen", Scene);
    }

    [Fact]
    public void HudFadesEachMessageInAndOutAndANewOneHidesTheLast()
    {
        Load("Alpha Go");
        var canvas = Get<CanvasGroup>("Hud");
        // At 0.9 seconds the start message exists but the canvas is still transparent. It is fully
        // shown by 1.5 seconds, faded out with the HUD disabled by 2.9.
        Wait(0.9f);
        Assert.True(Shown("StartMessageTitle"));
        Assert.Equal(0, canvas.alpha);
        Wait(0.6f);
        Assert.Equal(1, canvas.alpha);
        Wait(1.4f);
        Assert.Equal(0, canvas.alpha);
        Assert.False(Get<HudController>("Hud").enabled);
        // Passing the start door replaces the start message with the level title.
        PassStart();
        Assert.False(Shown("StartMessageTitle"));
        Assert.True(Shown("LevelTitle"));
    }

    [Fact]
    public void BlockBelongsToTheCorridorItStandsIn()
    {
        Load("Alpha Go");
        // The indices follow the door helpers, where the second index picks the corridor: (1, 0)
        // lies in Red and (2, 2) in Blue.
        Assert.Equal("Red", CorridorController.GetCorridorNameBlockBelongsTo(1, 0));
        Assert.Equal("Blue", CorridorController.GetCorridorNameBlockBelongsTo(2, 2));
    }
}
