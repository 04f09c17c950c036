/*
 * Sets up one doorway at start: it finds the portal, trigger, front and door children, then locks,
 * unlocks or hides the physical door according to the door type. After that it reacts to switch
 * events from the player or the echo, toggling its door when the switch colour matches the
 * corridor colour of the door it connects to. Corridor code calls Reset, SetPortalRenderActive and
 * IsDoorLocked on it, and a static counter tracks portal rendering across all doors.
 */
using UnityEngine;
using System.Runtime;
using ZenFulcrum.Portal;

public class DoorController : MonoBehaviour
{

    public int col;

    public int row;

    public GameColour colour;

    public GameColour corridorColour; //A door will be within a corridor, that corridor will be of one colour, so we need to know what colour this door is in that one colour corridor

    public CompassDirection position;

    public DoorType type;

    public DoorConnectTo connectedToInfo;

    public Color DoorFrameColour { get; set; }

    public ZenFulcrum.Portal.Portal DoorPortal { get; private set; }

    public PortalController PortalCtrl { get; private set; }

    public Transform PortalTransform { get; private set; }

    public bool isStart;

    public bool isEnd;

    public bool PortalEnabled { get; private set; }

    public DoorController connectedToDoor;

    public GameObject doorTrigger;

    public GameObject doorFront;

    private MidRoomController midRoomCtrl;

    private GameObject portal;

    public GameObject door;

    public DoorObjectController doorObject;

    public DoorFrontController doorFrontCtrl;

    private MovieTexture doorMovieTexture;

    private bool levelReady;

    private static GameObject level;

    /// <summary>
    /// Shared by every door and moved up or down by one on each SetPortalRenderActive call, so
    /// repeated calls with the same value keep counting.
    /// </summary>
    private static int activePortalCount;

    /// <summary>
    /// Shared by every door and raised once in each door's Start.
    /// </summary>
    private static int numPortalsReady;

    private float distToDoorThreshold = 1.5f;

    private float doorFrameColourChangeDuration = 1.5f;

    private float doorFrameEmission = 3.0f;

    private Color targetDoorFrameColour;

    private float doorFrameColourChangeStart;

    private static int numPortals = -1;

    private float doorFadeThreshold = 2.0f;

    public bool JustTeleported { get; set; }

    private Transform echo;

    private Transform player;

    public AudioSource audioSource;

    void Start()
	{
        PortalEnabled = true;

		audioSource = GetComponent<AudioSource>();

        echo = GameObject.Find("TheEcho").transform;
        player = GameObject.Find("Player").transform;

        // Children named portal, doorTrigger, doorFront and door must exist, because reading
        // gameObject from a missing child throws.
        PortalTransform = this.transform.Find("portal");
        DoorPortal = PortalTransform.GetComponent<ZenFulcrum.Portal.Portal>();
        PortalCtrl = PortalTransform.GetComponent<PortalController>();
        DoorPortal.enabled = PortalEnabled;
        
        portal = this.transform.Find("portal").gameObject;
        doorTrigger = this.transform.Find("doorTrigger").gameObject;
        doorFront = this.transform.Find("doorFront").gameObject;
        doorFrontCtrl = doorFront.GetComponent<DoorFrontController>();
        door = this.transform.Find("door").gameObject;
        doorObject = door.GetComponent<DoorObjectController>();

		// lock doors if type Locked
		if (type == DoorType.Locked)
        {
            doorObject.LockDoor();
        }
        else if (type == DoorType.Unlocked)
        {
            doorObject.UnlockDoor();
        }
        else 
		{
            // Any other door type has no physical door, so both the door and its locked-door front
            // trigger are hidden.
            doorFront.SetActive(false);
            door.SetActive(false);
        }
			
        midRoomCtrl = GameObject.Find("MidRoom").GetComponent<MidRoomController>();

        numPortalsReady++;

        // Unity's bool conversion treats an unassigned door as false; the portal's fallback colour
        // is the connected door's corridor colour.
        if (connectedToDoor) {
            DoorPortal.renderOptions.fallbackColor = Helpers.GetColorObject(connectedToDoor.corridorColour);
        }
    }

    void Update()
	{
	}

    void OnEnable ()
    {
        SwitchController.OnPlayerSwitchTriggered += OnSwitchTriggered;
        MovementRecorder.OnEchoSwitchTriggered += OnSwitchTriggered;
    }

    void OnDisable ()
    {
        SwitchController.OnPlayerSwitchTriggered -= OnSwitchTriggered;
        MovementRecorder.OnEchoSwitchTriggered -= OnSwitchTriggered;
    }
	
	void OnSwitchTriggered(GameColour color)
	{
    	
		// Start and end doors ignore switches entirely.
		if(this.isEnd == true || this.isStart == true)
		{
			return;
		}
		
		bool doorRuleMatchesSwitch = this.type == DoorType.Locked || this.type == DoorType.Unlocked;
		// The switch is compared with the corridor colour of the door on the other side, not this
		// door's own, so every other door needs connectedToDoor set.
		bool switchInSameCorridor = this.connectedToDoor.corridorColour == color;
		if(doorRuleMatchesSwitch && switchInSameCorridor)
        {
            // Toggling flips the state rather than setting it, so two matching switch events leave
            // the door as it was.
            this.doorObject.ToggleDoor();
            PlaySound("door locked-unlocked");
        }
	}

    public void PlaySound(string soundName)
    {
        audioSource.PlayOneShot(SoundEffects.getAudioClip(soundName));
    }

    // Needed for special case: clean corridor start door
	public void ManualLock()
	{
		// The door object is reactivated first because Start hides it for doors that are neither
		// Locked nor Unlocked.
		door.SetActive(true);
		doorObject.LockDoor();
	}

	public void Reset()
	{
        // start doors should always remain unlocked
        if (this.isStart) {
            this.doorObject.UnlockDoor();
            return;
        }

        // Doors of any other type are left as they are by a reset.
        if (type == DoorType.Locked) {
            doorObject.LockDoor();
        }

        if (type == DoorType.Unlocked) {
            doorObject.UnlockDoor();
        }
    }

    public void SetPortalRenderActive(bool active) {
        activePortalCount += active ? 1 : -1;
        PortalEnabled = active;
        PortalCtrl.SetRendererActive(active);
    }

    public bool IsDoorLocked() {
        // Doors without a physical door report as not locked, so one such door makes
        // AllDoorsLocked false for its corridor.
        if (this.type != DoorType.Locked && this.type != DoorType.Unlocked)
        {
            return false;
        }
        return this.doorObject.IsLocked;
    }
}
