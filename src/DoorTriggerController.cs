/*
 * Turns a collider entering a doorway trigger into static events. A general door event fires for
 * any collider, start and end door events fire for the player, and separate echo and player events
 * carry the door's controller. A flag lets only the first entry fire until some collider exits.
 */
using UnityEngine;

public class DoorTriggerController : MonoBehaviour {
    public delegate void DoorTriggeredAction(GameObject door);
    public delegate void StartDoorTriggeredAction(DoorController doorCtrl);
    public delegate void StartEndTriggeredAction(DoorController doorCtrl);
    public delegate void EchoTriggerdDoor(DoorController doorCtrl);
    public delegate void PlayerTriggerdDoor(DoorController doorCtrl);
    public static event DoorTriggeredAction OnDoorTriggered;
    public static event StartDoorTriggeredAction OnStartDoorTriggered;
    public static event StartEndTriggeredAction OnEndDoorTriggered;
    public static event EchoTriggerdDoor OnEchoTriggeredDoor;
    public static event PlayerTriggerdDoor OnPlayerTriggeredDoor;

    private bool triggered;

	private DoorController doorCtrl;

    private Vector3 behindTriggerPosition;

    void Start () {
		doorCtrl = this.transform.parent.GetComponent<DoorController>();
	}

    void OnTriggerEnter(Collider other)
    {
        // One flag covers all colliders, so when the player and the echo overlap the trigger only
        // the first to enter raises events, and any exit rearms it.
        if (!triggered && doorCtrl != null) {
            triggered = true;

            if (OnDoorTriggered != null) {
                // Sends the doorway object, the trigger's parent, rather than its controller.
                OnDoorTriggered(transform.parent.gameObject);
            }

			if (OnStartDoorTriggered != null && doorCtrl.isStart && other.gameObject.tag == "Player") {
                OnStartDoorTriggered(doorCtrl);
            }

            if (OnEndDoorTriggered != null && doorCtrl.isEnd && other.gameObject.tag == "Player")
			{
                OnEndDoorTriggered(doorCtrl);
            }

            if(other.gameObject.tag == "Echo" && OnEchoTriggeredDoor != null && doorCtrl != null)
            {
                OnEchoTriggeredDoor(doorCtrl);
            }

            if (other.gameObject.tag == "Player" && OnPlayerTriggeredDoor != null && doorCtrl != null)
            {
                OnPlayerTriggeredDoor(doorCtrl);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (triggered) {
            triggered = false;
        }
    }

}
