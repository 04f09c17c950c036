/*
 * Plays a locked-door sound when the player walks into the trigger in front of a door, once per
 * entry, unless the player has just teleported in.
 */
using UnityEngine;

public class DoorFrontController : MonoBehaviour {

    private DoorController doorCtrl;

    private bool triggered;

    public bool justTeleported;

    void Start()
    {
        doorCtrl = this.transform.parent.GetComponent<DoorController>();
    }
    
    void Update () {
	}

    void OnTriggerEnter(Collider other)
    {
        if (!triggered && doorCtrl != null) {
            triggered = true;
            // Any collider sets triggered, so a non-player entering first blocks the sound until
            // something exits.
            if (doorCtrl != null && other.gameObject.tag == "Player" && !justTeleported) {
                doorCtrl.audioSource.PlayOneShot(SoundEffects.getAudioClip("locked door"));
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (triggered) {
            triggered = false;
        }
        if (justTeleported) {
            justTeleported = false;
        }
    }

}
