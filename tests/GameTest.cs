using System;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the example's scenes afresh through the host, with the game's static state set
/// back as a new run of the game has it, and reads what the game prints.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>The game's static fields as they are before any scene has run.</summary>
    static readonly (FieldInfo, object)[] initialStatics = typeof(GameController).Assembly.GetTypes()
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

    readonly TextWriter console = Console.Out, error = Console.Error;
    readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        foreach (var (field, value) in initialStatics) field.SetValue(null, value);
        Console.SetOut(output);
        Console.SetError(output);
        Scenes.Register();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Console.SetError(error);
        Assert.DoesNotContain("Exception", Output);
    }

    protected string Output => output.ToString();
    protected int Count(string line) => Output.Split('\n').Count(l => l.Trim() == line);
    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static bool Shown(string name) => GameObject.Find(name) != null;
    protected static Transform Player => GameObject.Find("Player").transform;
    protected static Transform Echo => GameObject.Find("TheEcho").transform;
    protected static bool EchoShown => Echo.Find("character/Suit").GetComponent<Renderer>().enabled;
    protected static bool Controls => Get<FirstPersonController>("Player").enabled;
    protected static string Timer => Get<Text>("TextMinutes").text + ":" + Get<Text>("TextSeconds").text;

    // The doors of the example's level: the start door and A in Red, B and C in Green, D and the end door in Blue.
    protected static DoorController StartDoor => Door(0, 0);
    protected static DoorController A => Door(2, 0);
    protected static DoorController B => Door(0, 1);
    protected static DoorController C => Door(2, 1);
    protected static DoorController D => Door(0, 2);
    static DoorController Door(int row, int col) =>
        Get<DoorController>(BlockController.GetBlockGameObjectName(row, col) + "/side_" + (row == 0 ? "South" : "North") + "/doorFrame");

    protected static void Load(string scene) => Host.Start(scene);
    protected static void Wait(float seconds) => Host.Run(seconds);
    protected static void Press(KeyCode key) => Host.Press(key);

    protected static void Click(string button)
    {
        Get<Button>(button).onClick.Invoke();
        Host.Frame();
    }

    /// <summary>Holds the keys frame by frame until the condition holds.</summary>
    protected static void Until(Func<bool> done, params KeyCode[] keys)
    {
        for (int i = 0; i < 30000 && !done(); i++) Host.Hold(Host.FrameTime, keys);
        Assert.True(done());
    }

    /// <summary>From the mid room through its portal into Red, and on past the start door's trigger.</summary>
    protected static void PassStart()
    {
        Until(() => Player.position.x > 19, KeyCode.W);
        Until(() => Player.position.z > 3.6f, KeyCode.W);
    }

    /// <summary>On over the Green switch, which unlocks A, and through A to B in Green.</summary>
    protected static void ToGreen()
    {
        PassStart();
        Until(() => Player.position.x > 29, KeyCode.W);
    }
}
