/*
 * Root of a level whose direct children carry CorridorController components. It holds the start
 * and end doors, the echo start time and the ambient clip that GameController reads.
 */
using UnityEngine;

public class LevelController : MonoBehaviour {

    public DoorController startDoorCtrl;
    public DoorController endDoorCtrl;
    public float echoStartTime;
    public AudioClip ambientSound;

	// Use this for initialization
	void Start () {
	}

    //Called from Game controller
    public void Reset () {
        // Every direct child must have a CorridorController, or GetComponent returns null here.
        foreach (Transform child in transform) {
            child.GetComponent<CorridorController>().Reset();
        }
    }

    /// <summary>
    /// Enables portals on the given corridor only and disables them on every other corridor,
    /// matching by instance ID.
    /// </summary>
    public void UpdateActivePortals(CorridorController currentCorridor) {
        foreach (Transform child in transform) {
            var corr = child.GetComponent<CorridorController>();
            if (corr.GetInstanceID() == currentCorridor.GetInstanceID()) {
                corr.SetPortalsActive(true);
            }
            else {
                corr.SetPortalsActive(false);
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
        
	}
}
