/*
 * Keeps a door's locked flag, blocking mesh collider, front trigger and open animation in step.
 * Locking turns the collider and the trigger on and closes the door, and unlocking does the
 * reverse. The echo never collides with the door mesh.
 */
using UnityEngine;

public class DoorObjectController : MonoBehaviour {

    private Animator animator;

    private MeshCollider collider;
	
    private CapsuleCollider echoCollider;

    public bool IsLocked = true;

    private GameObject doorLockedTrigger;
	
	void Awake()
	{
        collider = GetComponent<MeshCollider>();
        animator = GetComponent<Animator>();
        // Needs an object at GameController/TheEcho with a capsule collider, and a sibling named
        // doorFront.
        echoCollider = GameObject.Find("GameController/TheEcho").GetComponent<CapsuleCollider>();
        doorLockedTrigger = transform.parent.Find("doorFront").gameObject;
	}
	
	void Update ()
	{
	
	}

    void OnEnable()
    {
        // Awake runs before OnEnable, so both colliders are already fetched here.
        Physics.IgnoreCollision(collider, echoCollider);
    }

    public void ToggleDoor()
    {
        this.IsLocked = !this.IsLocked;
        this.collider.enabled = this.IsLocked;
        this.doorLockedTrigger.SetActive(this.IsLocked);
        this.animator.SetBool("open", !this.IsLocked);
    }

    public void UnlockDoor()
    {
        this.IsLocked = false;
        this.collider.enabled = false;
        this.doorLockedTrigger.SetActive(false);
        this.animator.SetBool("open", true);
    }

    public void LockDoor()
    {
        IsLocked = true;
        collider.enabled = true;
        doorLockedTrigger.SetActive(true);
        animator.SetBool("open", false);
    }
}
