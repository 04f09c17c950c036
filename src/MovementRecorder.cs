using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records the player's path from the start door, one point each fixed step, and plays it back
/// for the echo. A teleport is a jump that playback crosses at once, and each switch the player
/// triggered is replayed where it happened on the path.
/// </summary>
public class MovementRecorder : MonoBehaviour {

    public delegate void EchoSwitchTriggeredAction(GameColour color);
    public static event EchoSwitchTriggeredAction OnEchoSwitchTriggered;

    private List<TransformStorage> path = new List<TransformStorage>();

    /// <summary>
    /// The corridor the path enters at each point it jumps to.
    /// </summary>
    private Dictionary<int, CorridorController> jumps = new Dictionary<int, CorridorController>();

    private Dictionary<int, List<GameColour>> switches = new Dictionary<int, List<GameColour>>();

    private CorridorController startCorridor;

    private bool isRecording;

    /// <summary>
    /// The last path point playback has reached; -1 until playback begins.
    /// </summary>
    private int playbackIndex = -1;

    private TransformStorage playbackPoint;

    void OnEnable() {
        SwitchController.OnPlayerSwitchTriggered += OnPlayerSwitchTriggered;
    }

    void OnDisable() {
        SwitchController.OnPlayerSwitchTriggered -= OnPlayerSwitchTriggered;
    }

    void FixedUpdate() {
        if (isRecording) {
            AddPoint();
        }
    }

    public void StartRecording(GameObject doorTrigger) {
        path.Clear();
        jumps.Clear();
        switches.Clear();
        startCorridor = doorTrigger.GetComponentInParent<CorridorController>();
        path.Add(new TransformStorage { position = doorTrigger.transform.position, rotation = transform.rotation });
        playbackIndex = -1;
        isRecording = true;
    }

    public void StopRecording() {
        isRecording = false;
    }

    public void TeleportedTo(DoorController door) {
        jumps[path.Count] = door.GetComponentInParent<CorridorController>();
        AddPoint();
    }

    void OnPlayerSwitchTriggered(GameColour colour) {
        if (!isRecording) {
            return;
        }
        // The switch is kept at the newest point, where the player stood when it triggered.
        int index = path.Count - 1;
        if (!switches.ContainsKey(index)) {
            switches[index] = new List<GameColour>();
        }
        switches[index].Add(colour);
    }

    /// <summary>
    /// Moves playback speed * Time.deltaTime along the path and returns that point. Jumps are
    /// crossed without using any of that distance; at the newest point playback waits.
    /// </summary>
    public TransformStorage GetPlayBackPosition(float speed) {
        if (playbackIndex < 0) {
            playbackIndex = 0;
            playbackPoint = path[0];
            DeadlockDetector.SetEchoCorridor(startCorridor);
            ReplaySwitches(0);
        }

        float distance = speed * Time.deltaTime;
        while (playbackIndex + 1 < path.Count) {
            var next = path[playbackIndex + 1];
            bool isJump = jumps.ContainsKey(playbackIndex + 1);
            float gap = Vector3.Distance(playbackPoint.position, next.position);
            if (!isJump && gap > distance) {
                playbackPoint.position += (next.position - playbackPoint.position) * (distance / gap);
                playbackPoint.rotation = next.rotation;
                break;
            }
            if (!isJump) {
                distance -= gap;
            }
            playbackIndex++;
            playbackPoint = next;
            if (isJump) {
                DeadlockDetector.SetEchoCorridor(jumps[playbackIndex]);
            }
            ReplaySwitches(playbackIndex);
        }
        return playbackPoint;
    }

    private void AddPoint() {
        path.Add(new TransformStorage { position = transform.position, rotation = transform.rotation });
    }

    private void ReplaySwitches(int index) {
        if (switches.ContainsKey(index) && OnEchoSwitchTriggered != null) {
            foreach (var colour in switches[index]) {
                OnEchoSwitchTriggered(colour);
            }
        }
    }
}
