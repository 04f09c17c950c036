/*
 * A colour switch that the player walks through. On Start it takes a "<colour>-scanlines" material
 * from GameController's MaterialStorage and loops its movie texture. When the player enters, it
 * raises OnPlayerSwitchTriggered with the switch colour. When the player leaves, it raises the
 * event again only if the player did not pass through. So a straight pass raises the event once,
 * and stepping in and backing out raises it twice.
 */
using UnityEngine;

public class SwitchController : MonoBehaviour
{
    public delegate void SwitchTriggeredAction(GameColour color);
    public delegate void PlayerSwitchTriggeredAction(GameColour color);
    public static event SwitchTriggeredAction OnSwitchTriggered;
    public static event PlayerSwitchTriggeredAction OnPlayerSwitchTriggered;

    public AudioClip[] audioClips;

    public CompassDirection position;
    public GameColour colour;

    /// <summary>
    /// Set only by the player, so the enter and exit events pair up.
    /// </summary>
    private bool triggered;
    private MovieTexture scanLines;
    private AudioSource audioSource;

    Vector3 enterPosition;

    // Use this for initialization
    void Start()
    {
        audioSource = transform.parent.GetComponent<AudioSource>();

        //set 'scanlines' material
        var spriteRend = GetComponent<Renderer>();
        // The material name is the colour's name plus "-scanlines" in lower case. Its main texture
        // must be a MovieTexture for the cast below to work.
        spriteRend.material = GameController.control.materialStorage.getByName((colour + "-scanlines").ToLower());
        scanLines = (MovieTexture) spriteRend.material.mainTexture;
        scanLines.loop = true;
        scanLines.Play();
    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        // Only the Player sets triggered, so a non-player inside does not block the player's
        // entry event.
        if (!triggered && other.gameObject.tag == "Player")
        {
            triggered = true;
            if (OnPlayerSwitchTriggered != null)
            {
                // The entry point is kept for the pass-through test on exit.
                enterPosition = other.transform.position;
                audioSource.PlayOneShot(SoundEffects.getAudioClip("switch trigger"));
                OnPlayerSwitchTriggered(colour);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (triggered && other.gameObject.tag == "Player")
        {
            triggered = false;
            if (OnPlayerSwitchTriggered != null)
            {
                // Leaving without crossing the switch undoes the entry event by raising it a
                // second time.
                if (!PassedThrough(enterPosition, other.transform.position)) {
                    audioSource.PlayOneShot(SoundEffects.getAudioClip("switch trigger"));
                    OnPlayerSwitchTriggered(colour);
                }
            }
        }
    }

    /// <summary>
    /// Casts a line from the entry point to the exit point on layer 9 only (mask 1 &lt;&lt; 9),
    /// including trigger colliders. It counts as passed through only if the first thing hit is this
    /// switch. It returns false when nothing is hit. The red debug line stays visible for 30
    /// seconds.
    /// </summary>
    bool PassedThrough(Vector3 enterPosition, Vector3 exitPosition) {
        RaycastHit hit;
        int mask = 1 << 9;
        Debug.DrawLine(enterPosition, exitPosition, Color.red, 30);
        if (Physics.Linecast(enterPosition, exitPosition, out hit, mask, QueryTriggerInteraction.Collide)) {
            return hit.collider.gameObject.GetInstanceID() == gameObject.GetInstanceID();
        }
        return false;
    }
}
