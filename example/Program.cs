// The start: plays the host's part that Unity plays for the game. It registers the scenes, loads
// CompanyTitle and runs frames from the commands typed on standard input, one a line:
//   wait S          run S seconds of frames
//   hold KEYS S     hold one or more of W, A, S, D, LeftShift for S seconds
//   press KEY       press a key (Escape) for one frame
//   click NAME      click the active button of that name, then run one frame
//   look            print what the screen shows
using System;
using System.Globalization;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VideoGlitches;

// Scene builders are registered under their names first, so that CompanyTitle can be loaded by
// name on the next line.
Scenes.Register();
Host.Start("CompanyTitle");
string line;
// Reading stops at the end of input, when ReadLine returns null; each line is one command.
while ((line = Console.ReadLine()) != null) {
    // RemoveEmptyEntries stops runs of spaces from making empty words, so "wait   2" reads as two
    // words. Blank lines and lines starting with # are skipped and not echoed.
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0 || words[0].StartsWith("#")) continue;
    Console.WriteLine("> " + string.Join(" ", words));
    try {
        switch (words[0]) {
            case "wait":
                Host.Run(Seconds(words[1]));
                break;
            case "hold":
                // The last word is the time, and every word between the command and it is a key,
                // so "hold W LeftShift 2" holds W and LeftShift for 2 seconds.
                Host.Hold(Seconds(words[^1]), words[1..^1].Select(Key).ToArray());
                break;
            case "press":
                Host.Press(Key(words[1]));
                break;
            case "click":
                // Names may contain spaces, so all words after the command are joined again. The
                // stub's Find only matches objects active in the hierarchy, and a missing object
                // leaves button null through the ?. operator.
                var button = GameObject.Find(string.Join(" ", words.Skip(1)))?.GetComponent<Button>();
                if (button == null) Console.WriteLine("no active button of that name");
                else {
                    button.onClick.Invoke();
                    Host.Frame();
                }
                break;
            case "look":
                Look();
                break;
            default:
                Console.WriteLine("commands: wait S | hold KEYS S | press KEY | click NAME | look");
                break;
        }
    }
    catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
        Console.WriteLine("could not read that: " + e.Message);
    }
}

// Invariant culture makes "0.5" read as one half whatever the machine's locale.
static float Seconds(string word) => float.Parse(word, CultureInfo.InvariantCulture);

// Matching ignores case, so "w" and "escape" name the W and Escape keys.
static KeyCode Key(string word) => Enum.Parse<KeyCode>(word, true);

// Prints only what the current scene holds. Title scenes stop after the fader and PlayDemo lines,
// since only a level has a GameController.
static void Look()
{
    Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
    Console.WriteLine("cursor: " + (Cursor.lockState == CursorLockMode.Locked ? "locked" : "free"));
    var fader = GameObject.Find("ScreenFader")?.GetComponent<Image>();
    // A disabled fader image is shown as clear, and an enabled one by its colour.
    if (fader != null) Console.WriteLine("fader: " + (fader.enabled ? fader.color.ToString() : "clear"));
    var playDemo = GameObject.Find("PlayDemo");
    if (playDemo != null) Console.WriteLine("button: PlayDemo");
    if (GameObject.Find("GameController") == null) return;

    var hud = GameObject.Find("Hud");
    // Each active title under Hud is printed with its non-empty texts, header before content, and
    // with the Hud's CanvasGroup alpha, which all titles share.
    foreach (Transform title in hud.transform)
        if (title.gameObject.activeSelf) {
            var texts = new[] { "Header/Left/Text", "Header/Right/Text", "Content/Panel/MainText", "Content/Panel/ExtraText" }
                .Select(p => title.Find(p).GetComponent<Text>().text).Where(t => t != "");
            Console.WriteLine($"hud: {title.name}: {string.Join(" | ", texts)} (alpha {hud.GetComponent<CanvasGroup>().alpha:0.00})");
        }
    // Hint names are listed only while their Image is enabled.
    var hints = from Transform hint in GameObject.Find("Controls").transform where hint.GetComponent<Image>().enabled select hint.name;
    Console.WriteLine("hints: " + string.Join(", ", hints));
    var minutes = GameObject.Find("TextMinutes");
    // Find skips inactive objects, so an inactive timer reads as hidden; the seconds text is
    // looked up only when the minutes text was found.
    Console.WriteLine("timer: " + (minutes == null ? "hidden" : minutes.GetComponent<Text>().text + ":" + GameObject.Find("TextSeconds").GetComponent<Text>().text));
    if (GameObject.Find("PauseMenu") != null) Console.WriteLine("pause menu: Restart, Quit");

    // The level root has the scene's name. Its children are the corridors, their children the
    // blocks, and the blocks' children the sides; only sides with a doorFrame give a door entry.
    foreach (Transform corridor in GameObject.Find(SceneManager.GetActiveScene().name).transform) {
        var doors = from Transform block in corridor from Transform side in block
                    let frame = side.Find("doorFrame") where frame != null
                    let door = frame.GetComponent<DoorController>()
                    select $"{side.name.Substring(5)} {(door.IsDoorLocked() ? "locked" : "open")}"
                           + (door.PortalCtrl.GetComponent<Renderer>().enabled ? "" : " (portal hidden)");
        Console.WriteLine($"{corridor.name}: {string.Join(", ", doors)}");
    }
    Console.WriteLine("player: " + GameObject.Find("Player").transform.position);
    var echo = GameObject.Find("TheEcho");
    var camera = GameObject.Find("Main Camera");
    var shift = camera.GetComponent<VideoGlitchShift>();
    // The glitch line appears only while the shift amplitude is above zero.
    if (shift.amplitude > 0)
        Console.WriteLine($"glitch: shift {shift.amplitude:0.00}, spectrum offset {camera.GetComponent<VideoGlitchSpectrumOffset>().strength:0.00}, loop volume {camera.GetComponent<AudioSource>().volume:0.00}");
    // The echo counts as visible by its Suit renderer alone.
    Console.WriteLine("echo: " + (echo.transform.Find("character/Suit").GetComponent<Renderer>().enabled ? echo.transform.position.ToString() : "hidden"));
}
