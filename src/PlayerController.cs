/*
 * Links the first-person controller with portal teleports and movement recording. Start and end
 * door triggers begin and stop recording. After each teleport, AfterTeleport tells the entered
 * corridor and the deadlock detector where the player is, and it marks the door reached so its
 * front trigger knows a teleport just happened. Reset returns the player to its start pose with
 * controls off. The next Update turns controls back on, so input resumes one frame after a reset.
 */
using UnityEngine;
using ZenFulcrum.Portal;
using UnityStandardAssets.Characters.FirstPerson;

public class PlayerController : TeleportController
{
    MovementRecorder movementRecorder;
    /// <summary>
    /// Position at Start, used as the respawn point by Reset.
    /// </summary>
    Vector3 startPosition;
    FirstPersonController firstPersonController;
    GameObject playerCamera;
    /// <summary>
    /// Set by Reset and cleared by the next Update, which re-enables controls.
    /// </summary>
    bool isPlayerReset = false;

    void Start () {
        firstPersonController = GetComponent<FirstPersonController>();
        startPosition = transform.position;
        playerCamera = transform.Find("Main Camera").gameObject;
        movementRecorder = GetComponent<MovementRecorder>();
    }
    
    void Update () {
        if (isPlayerReset) {
            isPlayerReset = false;
            SetControlsEnabled(true);
        }
    }

    void OnEnable() {
        DoorTriggerController.OnStartDoorTriggered += OnStartDoorTriggered;
        DoorTriggerController.OnEndDoorTriggered += OnEndDoorTriggered;
    }

    void OnDisable() {
        DoorTriggerController.OnStartDoorTriggered -= OnStartDoorTriggered;
        DoorTriggerController.OnEndDoorTriggered -= OnEndDoorTriggered;
    }

    void OnStartDoorTriggered(DoorController doorCtrl) {
        movementRecorder.StartRecording(doorCtrl.doorTrigger);
    }

    void OnEndDoorTriggered(DoorController doorCtrl) {
        movementRecorder.StopRecording();
    }

    /// <summary>
    /// Does nothing until Start has found the FirstPersonController. The cursor is locked while
    /// controls are on and freed while they are off.
    /// </summary>
    public void SetControlsEnabled(bool enabled) {
        if (firstPersonController != null) {
            if (enabled == false) {
                Cursor.lockState = CursorLockMode.None; //show cursor
            }
            else {
                Cursor.lockState = CursorLockMode.Locked; //hide cursor
            }
            firstPersonController.enabled = enabled;
        }
    }
    
    //called by the PlayerTeleportController
    public override bool BeforeTeleport (Portal portal) {
        return true;
    }

    //called by the PlayerTeleportController
    public override void AfterTeleport(Portal portal) {
        // Null when the portal is not under a DoorController; that case is handled below as a
        // teleport from the mid room.
        var startPortalCtrl = portal.GetComponentInParent<DoorController>();
        DoorController endDoorCtrl = null;
        
        //start recording player movement for ghost echo
        //player already teleported, so now walking in corridor
        var corrs = portal.destination.GetComponentsInParent<CorridorController>();
        // GetComponentsInParent starts at the object itself, so the first entry is the nearest
        // corridor above the destination.
        if (corrs.Length > 0) {
            var corr = corrs[0]; //the destination exit portal's corridor we just entered
            if (corr != null) {
                Debug.Log("PLAYER ENTERED CORRIDOR: " + corr.gameObject.name);

                corr.UpdateActivePortals();
                DeadlockDetector.SetPlayerCorridor(corr);
            }
        }

        if (startPortalCtrl) {
            // The door reached is the one this door is connected to.
            endDoorCtrl = portal.GetComponentInParent<DoorController>().connectedToDoor;
        }
        else {
            Debug.Log("Teleported from Midroom");
            // Coming from the mid room, the door is found from the destination's parent upward. A
            // start door reached this way is locked.
            var door = portal.destination.transform.parent.GetComponentInParent<DoorController>();
            door.doorFrontCtrl.justTeleported = true;
                      
            if (door.isStart) {
                door.ManualLock();
            }
        }

        // The recorder is told about the teleport so the echo's replay follows it. Arriving at a
        // locked door plays the breach sound on that door.
        if (endDoorCtrl != null) {
            movementRecorder.TeleportedTo(endDoorCtrl);
            endDoorCtrl.doorFrontCtrl.justTeleported = true;

            //breach door
            if (endDoorCtrl.IsDoorLocked()) {
                endDoorCtrl.audioSource.PlayOneShot(SoundEffects.getAudioClip("breach door"));
            }
        }
    }

    /// <summary>
    /// Only logs; game over from the echo is handled through GameController's events.
    /// </summary>
    void OnCollisionEnter(Collision collision) {
        Debug.Log(collision.gameObject.name);
        if (collision.gameObject.tag == "Echo") {
            Debug.Log("GAME OVER!");
        }
    }

    public void TouchedByEcho() {
        movementRecorder.StopRecording();
    }

    /// <summary>
    /// Order matters: recording stops and controls go off before the pose is restored. The restored
    /// transform is then passed to the controller's SetRotation. Controls come back in the next
    /// Update.
    /// </summary>
    public void Reset () {
        movementRecorder.StopRecording();
        SetControlsEnabled(false);

        transform.position = startPosition;
        transform.localRotation = Quaternion.identity;
        playerCamera.transform.localRotation = Quaternion.identity;
        firstPersonController.SetRotation(transform);

        isPlayerReset = true;
    }

}
