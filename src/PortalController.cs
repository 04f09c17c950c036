/*
 * Tracks whether any collider is inside a portal's trigger, exposes its child "destination"
 * transform, and lets callers switch the portal's renderer on and off.
 */
using UnityEngine;
using ZenFulcrum.Portal;

public class PortalController : MonoBehaviour
{
	void Start ()
    {
        isTriggered = false;
        Destination = transform.Find("destination");
        renderer = GetComponent<Renderer>();
    }

    void OnTriggerEnter (Collider other) {
        if (!isTriggered) {
            // A single flag rather than a count, so the first collider to leave clears it even if
            // another is still inside.
            isTriggered = true;
        }
    }

    void OnTriggerExit (Collider other) {
        if (isTriggered) {
            isTriggered = false;
        }
    }

    public bool isTriggered {
    	get;
    	private set;
    }

    public Transform Destination
    {
        get;
        private set;
    }

    Renderer renderer;

    public void SetRendererActive(bool active) {
        renderer.enabled = active;
    }
}
