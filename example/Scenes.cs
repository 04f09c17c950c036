// The game's scenes, built in code in place of the Unity scene files: the objects, names and
// components the scripts look up, with the values Unity's inspector would hold.
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using VideoGlitches;
using ZenFulcrum.Portal;

/// <summary>
/// Holds a builder for each scene, handed to Host by name in Register: two title scenes with a
/// fading canvas, and one level per name in LevelNames. Obj builds every object by path. The level
/// builder wires the pieces the scripts then look up: the GameController's children, the player,
/// the mid room, and three linked corridors with their doors and portals.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These names serve as scene names in Register and are also handed to GameController; the
    /// Chinese list holds the same three entries in the same order.
    /// </summary>
    public static readonly List<string> LevelNames = new List<string> { "Alpha Go", "Beta Test", "Gamma Ray" };
    static readonly List<string> LevelNamesChinese = new List<string> { "阿尔法狗", "贝塔测试", "伽马射线" };
    public const float EchoStartTime = 3;

    public static void Register()
    {
        Host.AddScene("CompanyTitle", () => TitleCanvas<CompanyTitleController>("CompanyTitle", Color.black));
        // TitleCanvas returns the title's transform, so the button ends up at
        // TitleScreen/ButtonContainer/PlayDemo under the canvas, the name the click and look
        // commands search for.
        Host.AddScene("TitleScreen", () => Obj("ButtonContainer/PlayDemo", TitleCanvas<TitleScreenController>("TitleScreen", Color.white)).AddComponent<Button>());
        // Each foreach pass has its own name variable, so each lambda builds the level it was
        // registered for rather than the last one.
        foreach (var name in LevelNames) Host.AddScene(name, () => Level(name));
    }

    /// <summary>The path of objects under parent, made where missing; the last one is placed at the given point.</summary>
    static GameObject Obj(string path, Transform parent = null, float x = 0, float z = 0)
    {
        // Each part of the path is reused if the current parent already has a child of that name,
        // and made otherwise; a first part with no parent is always a new root. Only the last
        // object is placed, at (x, 0, z) in world space. So Obj("ButtonContainer/Quit", menu)
        // reuses the ButtonContainer that the Restart call made.
        GameObject o = null;
        foreach (var part in path.Split('/')) {
            var found = parent == null ? null : parent.Find(part);
            if (found != null) {
                o = found.gameObject;
            }
            else {
                o = new GameObject(part);
                o.transform.parent = parent;
            }
            parent = o.transform;
        }
        o.transform.position = new Vector3(x, 0, z);
        return o;
    }

    /// <summary>
    /// A trigger collider reports overlaps without blocking, while the others are solid.
    /// </summary>
    static T With<T>(GameObject o, Vector3 size, bool trigger) where T : Collider, new()
    {
        var c = o.AddComponent<T>();
        c.size = size;
        c.isTrigger = trigger;
        return c;
    }

    /// <summary>
    /// Every title scene gets its own root Canvas, holding a ScreenFader of the given colour and
    /// the title object with controller T.
    /// </summary>
    static Transform TitleCanvas<T>(string name, Color fade) where T : MonoBehaviour, new()
    {
        var canvas = Obj("Canvas");
        ScreenFader(Obj("ScreenFader", canvas.transform), fade);
        var title = Obj(name, canvas.transform);
        title.AddComponent<T>();
        return title.transform;
    }

    static void ScreenFader(GameObject o, Color colour)
    {
        o.AddComponent<Image>().color = colour;
        o.AddComponent<Fader>();
    }

    static void Level(string name)
    {
        var gc = Obj("GameController");
        gc.AddComponent<AudioSource>();
        gc.AddComponent<DeadlockDetector>();
        // Three materials, named red-scanlines, green-scanlines and blue-scanlines, each with a
        // movie texture, for lookup through MaterialStorage.getByName.
        var storage = Obj("MaterialStorage", gc.transform).AddComponent<MaterialStorage>();
        storage.materials = new[] { "red", "green", "blue" }
            .Select(c => new Material { name = c + "-scanlines", mainTexture = new MovieTexture() }).ToArray();

        var hud = Obj("Hud", gc.transform);
        hud.AddComponent<CanvasGroup>();
        hud.AddComponent<HudController>();
        // LevelTitle and LevelCompleteTitle start with empty main and extra texts.
        Title(hud, "LevelTitle");
        Title(hud, "LevelCompleteTitle");
        Title(hud, "StartMessageTitle", "Reach the end door before the countdown ends.", "Do not let your echo catch you.");
        Title(hud, "EndMessageTitle", "Demo complete", "Thanks for playing");
        Title(hud, "TimesUpMessageTitle", "Time's up");
        Title(hud, "FirstBreachMessageTitle", "The echo has breached", "It walks your path");

        var controls = Obj("Controls", gc.transform);
        controls.AddComponent<ControlsInfoController>();
        foreach (var hint in new[] { "InfoMove", "InfoLook", "InfoRestart", "InfoRun" }) {
            var o = Obj(hint, controls.transform);
            o.AddComponent<Image>();
            o.AddComponent<Animator>();
        }
        // A second, white ScreenFader sits under SceneTransition, apart from the one that title
        // scenes make under Canvas.
        ScreenFader(Obj("SceneTransition/ScreenFader", gc.transform), Color.white);
        var menu = Obj("PauseMenu", gc.transform);
        menu.AddComponent<PauseMenuController>();
        // Both buttons share one ButtonContainer, matching the paths that
        // PauseMenuController.Start finds.
        Obj("ButtonContainer/Restart", menu.transform).AddComponent<Button>();
        Obj("ButtonContainer/Quit", menu.transform).AddComponent<Button>();
        Obj("CountDownTimer/Panel/TextMinutes", gc.transform).AddComponent<Text>();
        Obj("CountDownTimer/Panel/TextSeconds", gc.transform).AddComponent<Text>();

        // The echo's collider is a trigger, and its Suit renderer is what Look reads to tell
        // whether the echo is shown.
        var echo = Obj("TheEcho", gc.transform);
        echo.tag = "Echo";
        With<CapsuleCollider>(echo, Vector3.one, true);
        echo.AddComponent<Rigidbody>();
        echo.AddComponent<Animator>();
        echo.AddComponent<AudioSource>();
        Obj("character/Suit", echo.transform).AddComponent<Renderer>();
        Obj("character/Face", echo.transform).AddComponent<Renderer>();
        echo.AddComponent<EchoController>();

        // The spawn, in the mid room, faces its portal.
        var player = Obj("Player", gc.transform);
        player.tag = "Player";
        player.AddComponent<Rigidbody>();
        With<CapsuleCollider>(player, Vector3.one, false);
        player.AddComponent<FirstPersonController>();
        player.AddComponent<MovementRecorder>();
        player.AddComponent<PlayerController>();
        // The camera is a child of the player and tagged MainCamera, which Camera.main looks for
        // in Unity, so SoundEffects plays its clips where the player stands.
        var camera = Obj("Main Camera", player.transform);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        camera.AddComponent<VideoGlitchShift>();
        camera.AddComponent<VideoGlitchSpectrumOffset>();
        camera.AddComponent<GlitchController>();

        var midRoom = Obj("MidRoom");
        midRoom.AddComponent<MidRoomController>();
        // The mid room's walls enclose x from -2.1 to 2.1 and z from -3 to 4. Each is a thin solid
        // box placed by world position, since Obj sets world coordinates.
        With<BoxCollider>(Obj("wallWest", midRoom.transform, -2.1f, 0.5f), new Vector3(0.2f, 1, 8), false);
        With<BoxCollider>(Obj("wallEast", midRoom.transform, 2.1f, 0.5f), new Vector3(0.2f, 1, 8), false);
        With<BoxCollider>(Obj("wallSouth", midRoom.transform, 0, -3), new Vector3(4.4f, 1, 0.2f), false);
        With<BoxCollider>(Obj("wallNorth", midRoom.transform, 0, 4), new Vector3(4.4f, 1, 0.2f), false);
        // The mid portal sits at z 3, by the north wall. Its two destination children are placed
        // in world space at (-1, -1.5) and (1, -1.5), not relative to the portal.
        var midPortal = Obj("portalFrame/portal", midRoom.transform, 0, 3);
        Portal(midPortal);
        Obj("exitDestination", midPortal.transform, -1, -1.5f);
        Obj("enterDestination", midPortal.transform, 1, -1.5f);

        // Three corridors in a row: Red holds the start door and door A, Green doors B and C,
        // Blue door D and the end door. A leads to B and C to D, and back.
        var level = Obj(name);
        var levelCtrl = level.AddComponent<LevelController>();
        // Corridors sit at x 20, 30 and 40. Red's switch is green, green's switch is blue, and
        // blue has none. Each call returns the south door, then the north door.
        var red = Corridor(level, GameColour.Red, 0, DoorType.Unlocked, DoorType.Locked, GameColour.Green);
        var green = Corridor(level, GameColour.Green, 1, DoorType.Locked, DoorType.Locked, GameColour.Blue);
        var blue = Corridor(level, GameColour.Blue, 2, DoorType.Unlocked, DoorType.Unlocked, null);
        // Red's south door is the start and blue's north door the end; both are also handed to the
        // LevelController.
        red[0].isStart = true;
        blue[1].isEnd = true;
        // Red's north door is paired with green's south door, and green's north door with blue's
        // south door.
        Connect(red[1], green[0]);
        Connect(green[1], blue[0]);
        levelCtrl.startDoorCtrl = red[0];
        levelCtrl.endDoorCtrl = blue[1];
        levelCtrl.echoStartTime = EchoStartTime;
        levelCtrl.ambientSound = Resources.Load<AudioClip>("Sounds/ambient");

        // Added last, so its Start runs after every other Start, as the project's script order had it.
        var control = gc.AddComponent<GameController>();
        control.materialStorage = storage;
        control.levelNames = LevelNames;
        control.levelNamesChinese = LevelNamesChinese;
    }

    /// <summary>
    /// Header texts start empty; main and extra default to empty, which Look leaves out.
    /// </summary>
    static void Title(GameObject hud, string name, string main = "", string extra = "")
    {
        Obj(name + "/Header/Left/Text", hud.transform).AddComponent<Text>();
        Obj(name + "/Header/Right/Text", hud.transform).AddComponent<Text>();
        Obj(name + "/Content/Panel/MainText", hud.transform).AddComponent<Text>().text = main;
        Obj(name + "/Content/Panel/ExtraText", hud.transform).AddComponent<Text>().text = extra;
    }

    /// <summary>
    /// The trigger box is 2 wide and 0.2 deep along z. The Renderer is the one whose enabled flag
    /// Look reports as the portal hidden or not.
    /// </summary>
    static void Portal(GameObject o)
    {
        With<BoxCollider>(o, new Vector3(2, 1, 0.2f), true);
        o.AddComponent<Portal>();
        o.AddComponent<PortalController>();
        o.AddComponent<Renderer>();
    }

    /// <summary>A corridor of three blocks along z, walled east and west, with its south and north doors.</summary>
    static DoorController[] Corridor(GameObject level, GameColour colour, int col, DoorType south, DoorType north, GameColour? switchColour)
    {
        // Column 0, 1, 2 gives x 20, 30, 40. Rows 0 to 2 put blocks at z 2, 6 and 10, each 4 long,
        // so the corridor runs from z 0 to 12, with its walls 1.1 either side of x.
        float x = 20 + 10 * col;
        var corridor = Obj(colour.ToString(), level.transform);
        corridor.AddComponent<CorridorController>();
        var blocks = new GameObject[3];
        for (int row = 0; row < 3; row++) {
            blocks[row] = Obj(BlockController.GetBlockGameObjectName(row, col), corridor.transform, x, 2 + 4 * row);
            var block = blocks[row].AddComponent<BlockController>();
            block.Row = row;
            block.Col = col;
            block.Colour = colour;
            With<BoxCollider>(Side(blocks[row], CompassDirection.East, x + 1.1f, 2 + 4 * row), new Vector3(0.2f, 1, 4), false);
            With<BoxCollider>(Side(blocks[row], CompassDirection.West, x - 1.1f, 2 + 4 * row), new Vector3(0.2f, 1, 4), false);
        }
        // Only corridors given a switch colour get the switch, in the middle block at z 6, with an
        // AudioSource on that block.
        if (switchColour != null) {
            blocks[1].AddComponent<AudioSource>();
            var button = Obj("switch", blocks[1].transform, x, 6);
            button.layer = 9;
            With<BoxCollider>(button, new Vector3(2, 1, 1), true);
            button.AddComponent<Renderer>();
            button.AddComponent<SwitchController>().colour = switchColour.Value;
        }
        // The south door uses outward -1 at z 0, and the north door outward 1 at z 12.
        return new[] {
            Door(Side(blocks[0], CompassDirection.South, x, 0), -1, south, colour),
            Door(Side(blocks[2], CompassDirection.North, x, 12), 1, north, colour)
        };
    }

    static GameObject Side(GameObject block, CompassDirection side, float x, float z)
    {
        // Side names come from BlockController, and the BlockSide tag marks every side, with or
        // without a door.
        var o = Obj(BlockController.GetSideGameObjectName(side.ToString()), block.transform, x, z);
        o.tag = "BlockSide";
        return o;
    }

    /// <summary>
    /// A door frame on a side, facing out of the corridor along z (outward -1 or 1): the door in the
    /// doorway, the portal behind it, and before it, inside the corridor, the doorFront, the portal's
    /// destination and the doorTrigger.
    /// </summary>
    static DoorController Door(GameObject side, float outward, DoorType type, GameColour corridorColour)
    {
        // For red's south door at (20, 0): portal at z -0.6 outside, destination at z 1.2 looking
        // along +z into the corridor, doorFront at z 0.6 and doorTrigger at z 2.5. For a north
        // door at z 12 the signs flip: portal at 12.6, destination at 10.8 looking along -z,
        // trigger at 9.5.
        var at = side.transform.position;
        var frame = Obj("doorFrame", side.transform, at.x, at.z);
        frame.AddComponent<AudioSource>();
        var door = frame.AddComponent<DoorController>();
        door.type = type;
        door.corridorColour = corridorColour;
        var portal = Obj("portal", frame.transform, at.x, at.z + 0.6f * outward);
        Portal(portal);
        Obj("destination", portal.transform, at.x, at.z - 1.2f * outward).transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, -outward));
        With<BoxCollider>(Obj("doorTrigger", frame.transform, at.x, at.z - 2.5f * outward), new Vector3(2, 1, 1), true)
            .gameObject.AddComponent<DoorTriggerController>();
        With<BoxCollider>(Obj("doorFront", frame.transform, at.x, at.z - 0.6f * outward), new Vector3(2, 1, 0.6f), true)
            .gameObject.AddComponent<DoorFrontController>();
        var doorObject = Obj("door", frame.transform, at.x, at.z);
        // The door's collider is solid, unlike the trigger and front boxes.
        With<MeshCollider>(doorObject, new Vector3(2, 1, 0.2f), false);
        doorObject.AddComponent<Animator>();
        doorObject.AddComponent<DoorObjectController>();
        return door;
    }

    /// <summary>Joins two doors both ways: each one's portal leads to the other's destination.</summary>
    static void Connect(DoorController a, DoorController b)
    {
        // Red's north portal thus points at green's south destination (z 1.2, facing +z), and
        // green's south portal points at red's north destination (z 10.8, facing -z).
        a.connectedToDoor = b;
        b.connectedToDoor = a;
        a.transform.Find("portal").GetComponent<Portal>().destination = b.transform.Find("portal/destination");
        b.transform.Find("portal").GetComponent<Portal>().destination = a.transform.Find("portal/destination");
    }
}
