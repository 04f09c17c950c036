/*
 * Runs the pursuing echo, which waits hidden away from the level, counts down after the player
 * passes the start door, then appears and replays the player's recorded movement until it touches
 * the player or is reset. The start door alternates between arming the countdown and resetting,
 * the end door always resets, and the level start event supplies the start position. Each physics
 * step reads its position from MovementRecorder playback, and the distance moved drives the walk
 * animation.
 */
using UnityEngine;

public class EchoController : MonoBehaviour
{

    public delegate void PlayerTouchedEchoAction();
    public static event PlayerTouchedEchoAction OnPlayerTouchedEcho;

    public delegate void FirstEchoBreachAction();
    public static event FirstEchoBreachAction OnFirstEchoBreach;

    private Vector3 startPosition;
    /// <summary>
    /// Parking spot used while the echo is hidden; Reset moves it here.
    /// </summary>
    private Vector3 resetPosition = new Vector3(100, 0, 100);

    private Renderer suitRenderer;

    private Renderer faceRenderer;

    private CapsuleCollider collider;

    /// <summary>
    /// Used when SetStartTime gets -1 or when SetFollowerStartTime gets a value below minStartTime.
    /// </summary>
    private static float defaultStartTime = 10f;

    public float minStartTime = 2f;
    public float startTime = 4f;
    public float speed = 2f;

    /// <summary>
    /// Negative until Reset or SetStartTime copies startTime into it; ActivateFollowerCheck does
    /// nothing while it is not above zero.
    /// </summary>
    private float startCountDownTimer = -1f;

    private bool isFollowing;

    private bool isCountingDown;

    private bool justTeleported;

    private Vector3 prevMoveDir = Vector3.forward;
    private Vector3 currentMoveDir = Vector3.zero;

    private MovementRecorder movementRecorder;

    private AudioSource audio;

    private string footstep = "left";

    private DoorController previousDoorCtrl;

    private new Rigidbody rigidbody;

    public float animationSpeedMultiplier = 1f;

    public float runCycleLegOffset = 0.2f;

    public float animationForwardAmount = 1f;

    private Animator animator;

    public float animationTurnAmount;

    private TransformStorage prevT;
    private TransformStorage currentT;

    /// <summary>
    /// Static, so the first-breach event fires once across all echoes and levels until Quit clears
    /// it.
    /// </summary>
    private static bool firstBreachDone = false;

    void Awake()
    {
        suitRenderer = this.transform.Find("character/Suit").GetComponent<Renderer>();
        faceRenderer = this.transform.Find("character/Face").GetComponent<Renderer>();
        collider = GetComponent<CapsuleCollider>();
        rigidbody = GetComponent<Rigidbody>();
        animator = GetComponent<Animator>();
        audio = GetComponent<AudioSource>();
        // prevT starts at the spawn pose so the first playback step has a previous position to
        // measure from.
        prevT.position = transform.position;
        prevT.rotation = transform.rotation;
        // Starts the echo hidden, parked and without a collider, with the countdown armed from the
        // inspector's startTime.
        Reset();
    }

    void SetFollowerStartTime(float newStartTime)
    {
        // default to defaultstarttime if they mess it up
        if (newStartTime < minStartTime) {
            // With minStartTime 2, a value of 1 becomes defaultStartTime, 10.
            newStartTime = defaultStartTime;
        }

        startTime = newStartTime;
    }

    void Start()
    {
        movementRecorder = GameObject.Find("Player").GetComponent<MovementRecorder>();
    }

    void OnEnable()
    {
        DoorTriggerController.OnStartDoorTriggered += OnStartDoorTriggered;
        DoorTriggerController.OnEndDoorTriggered += OnEndDoorTriggered;
        GameController.OnLevelStart += OnLevelStart;
    }

    void OnDisable()
    {
        DoorTriggerController.OnStartDoorTriggered -= OnStartDoorTriggered;
        DoorTriggerController.OnEndDoorTriggered -= OnEndDoorTriggered;
        GameController.OnLevelStart -= OnLevelStart;
    }

    void OnStartDoorTriggered(DoorController doorCtrl)
    {
        // A pass through the start door while the echo is armed or chasing cancels it, and the
        // next pass arms it again.
        if (isCountingDown || isFollowing) {
            Reset();
            isCountingDown = false;
        } else {
            isCountingDown = true;
        }
    }

    void OnEndDoorTriggered(DoorController doorCtrl)
    {
        Reset();
    }

    void OnLevelStart(LevelController level)
    {
        startPosition = level.startDoorCtrl.gameObject.transform.position;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player") {
            Debug.Log("GAME OVER!");
            isFollowing = false;
            PlayerController pc = other.transform.GetComponent<PlayerController>();
            // Any collider tagged Player must carry a PlayerController for this call.
            pc.TouchedByEcho();
            if (OnPlayerTouchedEcho != null) {
                OnPlayerTouchedEcho();
            }
        }
    }

    void FixedUpdate()
    {
        if (isCountingDown) {
            ActivateFollowerCheck();
        }
        if (isFollowing) {
            transform.position = startPosition;

            // Playback is read from the recorder at the echo's speed each physics step, with
            // height forced to zero.
            currentT = movementRecorder.GetPlayBackPosition(speed);
            currentT.position.y = 0;
            transform.position = currentT.position;

            // Speed in units per second: moving 0.04 units in a 0.02 second step gives 2.
            animationForwardAmount = Vector3.Distance(prevT.position, currentT.position) / Time.deltaTime;
            Vector3 movementChange = currentT.position - prevT.position;
            currentMoveDir = movementChange.normalized;
            // When the echo stands still the normalized change is zero, so the previous facing is
            // kept.
            if (currentMoveDir != Vector3.zero) {
                currentT.rotation = Quaternion.LookRotation(currentMoveDir, Vector3.up);
                transform.rotation = currentT.rotation;
            }

            prevT = currentT;

            UpdateAnimator();
        }
    }

    void ActivateFollowerCheck()
    {
        // start counting down from startposition, an amount startTime
        if (startCountDownTimer > 0) {
            startCountDownTimer -= Time.deltaTime;
            if (startCountDownTimer <= 0) {
                // Echo starts following
                SoundEffects.playSound("echo start");
                GlitchController.StartBurst(0.2f, 0.25f);
                audio.PlayDelayed(.5f);
                collider.enabled = true;
                suitRenderer.enabled = true;
                faceRenderer.enabled = true;
                isCountingDown = false;
                isFollowing = true;

                if (!firstBreachDone) {
                    firstBreachDone = true;
                    if (OnFirstEchoBreach != null) {
                        OnFirstEchoBreach();
                    }
                }
            }
        }
    }

    // stuff to do with the mecanim
    public void OnAnimatorMove()
    {
        // we implement this function to override the default root motion.
        // this allows us to modify the positional speed before it is applied.
        if (Time.deltaTime > 0) {
            // A 0.05 unit root motion delta over 0.02 seconds with multiplier 1 gives 2.5 units
            // per second.
            Vector3 v = animator.deltaPosition * animationSpeedMultiplier / Time.deltaTime;

            // maintain original y velocity if jumping
            v.y = rigidbody.velocity.y;
            rigidbody.velocity = v;
        }
    }


    void UpdateAnimator()
    {
        animator.SetFloat("Forward", animationForwardAmount, 0.1f, Time.deltaTime);
        // Animator speed is set only while moving, so it keeps its last value when the echo stops.
        if (animationForwardAmount > 0) {
            animator.speed = animationSpeedMultiplier;
        }
    }

    public void SetStartTime(float newStartTime)
    {
        // -1 restores the default without touching the running countdown; any other value also
        // restarts the countdown.
        if (newStartTime == -1f) {
            startTime = defaultStartTime;
            return;
        }
        startTime = newStartTime;
        // default to minStartTime if they mess it up
        if (startTime < minStartTime) {
            // With minStartTime 2, a request of 1 becomes 2, whereas SetFollowerStartTime would
            // fall back to 10.
            startTime = minStartTime;
        }

        startCountDownTimer = startTime;
    }

    public void Quit()
    {
        firstBreachDone = false;
    }

    public void Reset()
    {
        isFollowing = false;
        isCountingDown = false;
        // Rearms the countdown from startTime; isCountingDown stays false until the start door
        // sets it.
        startCountDownTimer = startTime;
        audio.Stop();
        transform.position = resetPosition;
        suitRenderer.enabled = false;
        faceRenderer.enabled = false;
        collider.enabled = false;
    }

}
