/*
 * Gathers the door frames under a corridor's blocks once at start, then drives all of them
 * together: it resets their doors, switches their portal rendering and reports whether every door
 * is locked. The corridor finds the LevelController among its parents and hands itself to it to
 * decide which portals are active. It listens to door trigger events only while enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class CorridorController : MonoBehaviour {

    private LevelController levelCtrl;

    /// <summary>
    /// Filled only by InitDoorways in Start, so Reset, SetPortalsActive or AllDoorsLocked called
    /// before Start see an empty list.
    /// </summary>
    private List<Transform> doorFrames = new List<Transform>();

    void Start () {
        levelCtrl = this.gameObject.GetComponentInParent<LevelController>();
        InitDoorways();
    }

    void Update () {

    }

    void OnEnable() {
        DoorTriggerController.OnDoorTriggered += OnDoorTriggered;
    }

    void OnDisable() {
        DoorTriggerController.OnDoorTriggered -= OnDoorTriggered;
    }

	void OnDoorTriggered(GameObject door){
	}
	
	private void InitDoorways()
	{
		// search through all blocks in corridor and save all found doorFrames
		foreach (Transform blockTrans in transform)
		{
			foreach (Transform blockSideTrans in blockTrans)
			{
				// Only direct children of each block are checked, and each side tagged BlockSide
				// adds at most its one child named doorFrame.
				if (blockSideTrans.tag == "BlockSide")
				{
					Transform doorFrameTrans = blockSideTrans.Find("doorFrame");
					// is there a door object?
					if (doorFrameTrans != null)
					{
						doorFrames.Add(doorFrameTrans);
					}
				}
			}
		}
	}

	public void Reset()
	{
        foreach (Transform doorFrame in doorFrames) {
            // Each door frame must carry a DoorController, since the component is used as found.
            doorFrame.GetComponent<DoorController>().Reset();
        }
	}

	public void UpdateActivePortals()
    {
        levelCtrl.UpdateActivePortals(this);
    }

    public void SetPortalsActive(bool active )
    {
        foreach (Transform doorFrame in doorFrames) doorFrame.GetComponent<DoorController>().SetPortalRenderActive(active);
    }

    public bool AllDoorsLocked()
	{
        foreach (Transform doorFrame in doorFrames) {
            if (!doorFrame.GetComponent<DoorController>().IsDoorLocked())
            {
                return false;
            }
		}
        // A corridor with no door frames counts as fully locked.
        return true;
	}

	public void UpdateCorridorDoorwayColours()
	{
        foreach (Transform doorFrame in doorFrames)
        {
        }
    }

    public static string GetCorridorNameBlockBelongsTo(int row, int col)
    {
        // Blocks must be direct children of their corridor object for the parent's name to be the
        // corridor name.
        GameObject currentGameObject = GameObject.Find(BlockController.GetBlockGameObjectName(row, col));
        GameObject parent = currentGameObject.transform.parent.gameObject;
        return parent.name;
    }
}
