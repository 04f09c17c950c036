/*
 * Each frame, raises a one-time static event when the echo's and the player's corridors, set from
 * outside, are different corridors whose doors are all locked; Reset clears both corridors and
 * re-arms the event.
 */
using UnityEngine;

public class DeadlockDetector : MonoBehaviour {
	public delegate void DeadlockDetectedAction();
	public static event DeadlockDetectedAction OnDeadlockDetected;

	private static CorridorController echoCorridor = null;
	private static CorridorController playerCorridor = null;

	static bool deadlockBroadcasted = false;

	void Start () {
	}
	
	void Update () {
		this.CheckForDeadlock ();
	}

	public static void Reset() {
		echoCorridor = null;
		playerCorridor = null;
		deadlockBroadcasted = false;
	}

	public static void SetEchoCorridor(CorridorController corridor) {
		echoCorridor = corridor;
	}

	public static void SetPlayerCorridor(CorridorController corridor) {
		playerCorridor = corridor;
	}

	private void CheckForDeadlock() {
		if (echoCorridor == null || playerCorridor == null) {
			return;
		}

		// Sharing one corridor is never a deadlock, whatever state its doors are in.
		if (echoCorridor.GetInstanceID() == playerCorridor.GetInstanceID()) {
			return;
		}

		// The flag keeps the event from firing again every frame until Reset is called.
		if (echoCorridor.AllDoorsLocked() && playerCorridor.AllDoorsLocked() && !deadlockBroadcasted) {
			Debug.Log ("DEADLOCK DETECTED!");

			deadlockBroadcasted = true;
			if (OnDeadlockDetected != null) {
				OnDeadlockDetected ();
			}
		}
	}
}
