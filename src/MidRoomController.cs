/*
 * Connects a mid room to the current level's doors each time GameController raises OnLevelStart.
 * The mid room portal leads to the start door's destination. Both level doors lead back into the
 * mid room, the end door at the exit point and the start door at the enter point. ShowPortal and
 * HidePortal switch the portal frame on and off.
 */
using ZenFulcrum.Portal;
using UnityEngine;

public class MidRoomController : MonoBehaviour
{
    Portal startPortal;
    PortalController startPortalCtrl;
    Transform portalEndDestination;
    Transform portalEnterDestination;
    GameObject portalFrame;

    void Start () {
        portalFrame = transform.Find("portalFrame").gameObject;
        startPortal = transform.Find("portalFrame/portal").GetComponent<Portal>();
        startPortalCtrl = transform.Find("portalFrame/portal").GetComponent<PortalController>();
        portalEndDestination = transform.Find("portalFrame/portal/exitDestination");
        portalEnterDestination = transform.Find("portalFrame/portal/enterDestination");
    }
	
	void Update () {
		
	}

    /// <summary>
    /// Subscribes while enabled, so the portals are relinked for every level that starts.
    /// </summary>
    void OnEnable() {
        GameController.OnLevelStart += OnLevelStart;
    }

    void OnDisable() {
        GameController.OnLevelStart -= OnLevelStart;
    }

    //Attach portals to proper destinations
    void OnLevelStart(LevelController level) {
        // The start door must have a child path portal/destination.
        startPortal.destination = level.startDoorCtrl.transform.Find("portal/destination");
        level.endDoorCtrl.DoorPortal.destination = portalEndDestination;
        level.startDoorCtrl.DoorPortal.destination = portalEnterDestination;
    }

    public void ShowPortal() {
        portalFrame.SetActive(true);
    }

    public void HidePortal() {
        portalFrame.SetActive(false);
    }
}
