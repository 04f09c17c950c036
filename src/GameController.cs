/*
 * Runs the game within a scene. It finds its HUD, fader, pause menu, hints, echo, player and timer
 * children, and works out the current level by looking up the active scene name in levelNames. It
 * then reacts to static events from doors, the echo, the pause menu and the deadlock detector.
 * Reaching an end door fades to white into the next scene in levelNames, or shows the end message
 * after the last level. A static countdown carries over between scene loads and ends the demo at
 * zero. Escape toggles pause during play and returns to TitleScreen once the game is finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ZenFulcrum.Portal;

public class GameController : MonoBehaviour {

    public delegate void LevelStartAction(LevelController level);
    public static event LevelStartAction OnLevelStart;

    /// <summary>
    /// Static reference that other scripts use, for example SwitchController reading
    /// materialStorage.
    /// </summary>
    public static GameController control;

    /// <summary>
    /// Replaced in Start with the component on the MaterialStorage child.
    /// </summary>
    public MaterialStorage materialStorage;
    /// <summary>
    /// Order sets level progression. Each entry must equal a scene name, and that scene must hold a
    /// root object with the same name.
    /// </summary>
    public List<String> levelNames;
    /// <summary>
    /// Parallel to levelNames and indexed by currentLevelIndex for HUD messages.
    /// </summary>
    public List<String> levelNamesChinese;

    private int currentLevelIndex;
    private GameObject currentLevel;
    private LevelController currentLevelCtrl;
    private HudController hudCtrl;
    private Fader fader;
    private PauseMenuController pauseMenuCtrl;
    private ControlsInfoController controlsInfo;
    private EchoController echoCtrl;
    private PlayerController playerCtrl;
    private bool isPaused;
    private bool isGameFinished;
    private AudioSource audioSource;
    private Text countDownTextMin;
    private Text countDownTextSec;
    private float timeBeforePause;
    private GameObject countDownTimerGameObject;

    /// <summary>
    /// 600 seconds, that is a ten-minute demo. The countdown is static so it keeps running across
    /// scene loads, and it is refilled only when level 0 is set up.
    /// </summary>
    private static float demoTime = 600;
    private static float countDownTimer = demoTime;

    /// <summary>
    /// Static so the restart hint appears once per run; cleared when level 0 starts.
    /// </summary>
    private static bool restartControlInfoShowed = false;

    void Awake () {
        // Sets the shared reference on every load.
        control = this;
        if (control == null) {
            DontDestroyOnLoad(gameObject);
        }
        else if (control != this) {
            Destroy(gameObject); //remove self
        }    
    }

    void Start () {
        Cursor.lockState = CursorLockMode.Locked; //hide cursor

        //get references to game objects
        materialStorage = transform.Find("MaterialStorage").GetComponent<MaterialStorage>();
        audioSource = GetComponent<AudioSource>();
        hudCtrl = transform.Find("Hud").GetComponent<HudController>();
        controlsInfo = transform.Find("Controls").GetComponent<ControlsInfoController>();
        fader = transform.Find("SceneTransition/ScreenFader").GetComponent<Fader>();
        pauseMenuCtrl = transform.Find("PauseMenu").GetComponent<PauseMenuController>();
        // The pause menu starts hidden until Escape is pressed.
        pauseMenuCtrl.Hide();
        countDownTextMin = transform.Find("CountDownTimer/Panel/TextMinutes").GetComponent<Text>();
        countDownTextSec = transform.Find("CountDownTimer/Panel/TextSeconds").GetComponent<Text>();
        countDownTimerGameObject = transform.Find("CountDownTimer").gameObject;
        echoCtrl = transform.Find("TheEcho").GetComponent<EchoController>();
        playerCtrl = transform.Find("Player").GetComponent<PlayerController>();

        //setup level
        InitializeLevel();
        //fade from black
        fader.FadeIn(1, 0.5f);
    }

    void Update () {
        // Once the game has finished, any pause is cleared so time scale and the timer display
        // come back.
        if (isGameFinished && isPaused) {
            Unpause();
        }
        //toggle pause
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // After the game finishes, Escape quits to the title screen instead of pausing.
            if (!isGameFinished) {
                print("esc key was pressed");
                TogglePause();
            }
            else {
                QuitGame();
            }
        }

        // Runs while paused too, but Time.deltaTime is 0 at time scale 0, so the countdown holds.
        UpdateTimer();
    }

    private void UpdateTimer() {
        countDownTimer -= Time.deltaTime;
        if (countDownTimer > 0 && !isGameFinished) {
            // Example: 119.7 s gives 1 minute and 59.7 s. The "00" format rounds 59.7 to "60", so
            // the next two lines show 02:00 instead of 01:60.
            var countDownTimerMinutes = Mathf.Floor(countDownTimer / 60);
            var countDownTimerSeconds = countDownTimer - (countDownTimerMinutes * 60);
            var countDownTimerSecString = countDownTimerSeconds.ToString("00");
            string minString = (countDownTimerSecString == "60") ? (countDownTimerMinutes + 1).ToString("00") : countDownTimerMinutes.ToString("00");
            countDownTimerSecString = (countDownTimerSecString == "60") ? "00" : countDownTimerSecString;
            countDownTextMin.text = minString;
            countDownTextSec.text = countDownTimerSecString;
        }
        else if (!isGameFinished) {
            countDownTextMin.text = "00";
            countDownTextSec.text = "00";
            hudCtrl.ShowTimesUpMessage();
            echoCtrl.Reset();
            playerCtrl.SetControlsEnabled(false);
            isGameFinished = true;
        }
    }

    /// <summary>
    /// Handlers are added here and removed in OnDisable. The events are static, so a disabled or
    /// destroyed controller would otherwise still receive them.
    /// </summary>
    private void OnEnable() {
        DoorTriggerController.OnEndDoorTriggered += OnEndDoorTriggered;
        DoorTriggerController.OnStartDoorTriggered += OnStartDoorTriggered;
        EchoController.OnPlayerTouchedEcho += OnPlayerTouchedEcho;
        EchoController.OnFirstEchoBreach += OnFirstEchoBreach;
        PauseMenuController.OnRestartLevel += OnRestartLevel;
        PauseMenuController.OnQuitGame += OnQuitGame;
        DeadlockDetector.OnDeadlockDetected += OnDeadlockDetected;
    }

    private void OnDisable() {
        DoorTriggerController.OnEndDoorTriggered -= OnEndDoorTriggered;
        DoorTriggerController.OnStartDoorTriggered -= OnStartDoorTriggered;
        EchoController.OnPlayerTouchedEcho -= OnPlayerTouchedEcho;
        EchoController.OnFirstEchoBreach -= OnFirstEchoBreach;
        PauseMenuController.OnRestartLevel -= OnRestartLevel;
        PauseMenuController.OnQuitGame -= OnQuitGame;
        DeadlockDetector.OnDeadlockDetected -= OnDeadlockDetected;
    }

    /// <summary>
    /// Finds the active scene's index in levelNames. If the scene is not listed, no level is set up
    /// and OnLevelStart is not raised.
    /// </summary>
    private void InitializeLevel() {
        var activeScene = SceneManager.GetActiveScene().name;
        for (int i = 0; i < levelNames.Count; i++) {
            if (levelNames[i] == activeScene) {
                currentLevelIndex = i;
                // Must run before NewLevelStarted, because the event passes currentLevelCtrl,
                // whose doors the listeners use.
                SetupCurrentLevel();
                NewLevelStarted();

                // A later level means the player arrived from the previous one. The third level,
                // index 2, also shows the run hint after 3 s.
                if (currentLevelIndex > 0) {
                    SoundEffects.playSound("level complete");
                    hudCtrl.ShowLevelComplete(currentLevel.name, levelNamesChinese[currentLevelIndex], currentLevelIndex + 1);
                    if (currentLevelIndex == 2) {
                        controlsInfo.ShowRun(3, ControlsInfoController.DISPLAY_TIME);
                    }
                }
                else if (currentLevelIndex == 0) {
                    hudCtrl.ShowStartMessage();
                    // Move and look hints start 0.1 s apart, so they overlap on screen.
                    controlsInfo.ShowMove(3.1f, ControlsInfoController.DISPLAY_TIME);
                    controlsInfo.ShowLook(3.2f, ControlsInfoController.DISPLAY_TIME);
                    // A fresh run from the first level refills the countdown and lets the restart
                    // hint show again.
                    countDownTimer = demoTime;
                    restartControlInfoShowed = false;
                }
                break;
            }
        }
    }

    void OnStartDoorTriggered(DoorController doorCtrl) {
        // Entering through the start door starts the level's ambient loop and the start message.
        audioSource.clip = currentLevelCtrl.ambientSound;
        audioSource.Play();
        SoundEffects.playSound("player start");
        hudCtrl.ShowLevelStart(currentLevel.name, levelNamesChinese[currentLevelIndex], currentLevelIndex + 1);
    }

    void OnEndDoorTriggered(DoorController doorCtrl) {
        //go to next level (or finish demo)
        currentLevelIndex++;
        Debug.Log("Next Level Index: "+currentLevelIndex);
        audioSource.Stop();
        controlsInfo.Reset();
        DeadlockDetector.Reset();
        
        if (levelNames.Count > currentLevelIndex) {
            // The fade-out loads the named scene once the screen is white.
            fader.FadeOut(Color.white, 1, levelNames[currentLevelIndex]);
        }
        else {
            Debug.Log("FINISHED ALL LEVELS");
            SoundEffects.playSound("demo complete");
            hudCtrl.ShowEndMessage();
            isGameFinished = true;
        }
    } 

    /// <summary>
    /// Touching the echo restarts the same level in place; the scene is not reloaded, so the
    /// countdown continues.
    /// </summary>
    void OnPlayerTouchedEcho() {
        audioSource.Stop();
        SoundEffects.playSound("death");
        ResetLevel();
    }

    void OnFirstEchoBreach () {
        hudCtrl.ShowFirstBreachMessage();
    }

    void OnDeadlockDetected () {
        // The restart hint is shown at most once per run, one second after the first deadlock.
        if (!restartControlInfoShowed) {
            restartControlInfoShowed = true;
            controlsInfo.ShowRestart(1f, ControlsInfoController.DISPLAY_TIME);
        }
    }

    void OnRestartLevel() {
        // Unpause comes first so time scale is back to 1 before the level resets.
        Unpause();
        audioSource.Stop();
        ResetLevel();
    }

    void OnQuitGame() {
        QuitGame();
    }

    /// <summary>
    /// Resets detector, echo, player and all corridors without reloading the scene.
    /// </summary>
    void ResetLevel() {
        DeadlockDetector.Reset();
        echoCtrl.Reset();
        playerCtrl.Reset();
        currentLevelCtrl.Reset();
    }

    void SetupCurrentLevel() {
        // Relies on the level root object having the same name as the active scene.
        currentLevel = GameObject.Find(SceneManager.GetActiveScene().name);
        currentLevelCtrl = currentLevel.GetComponent<LevelController>();
        currentLevelCtrl.Reset();

        // Each level sets its own delay before the echo appears.
        echoCtrl.SetStartTime(currentLevelCtrl.echoStartTime);
        Debug.Log("Echo Start Time: "+currentLevelCtrl.echoStartTime);
    }

    void NewLevelStarted() {
        // Raised only when there are listeners and a level object was found.
        if (OnLevelStart != null) {
            if (currentLevel != null) {
                OnLevelStart(currentLevelCtrl);
            }
        }
    }

    void TogglePause() {
        // The flag is flipped here and then set again explicitly by Pause or Unpause.
        isPaused = !isPaused;
        if (isPaused) {
            Pause();
        }
        else {
            Unpause();
        }
    }

    void Pause() {
        isPaused = true;
        pauseMenuCtrl.Show();
        playerCtrl.SetControlsEnabled(false);
        countDownTimerGameObject.SetActive(false);
        // Time scale 0 stops deltaTime-driven movement and the countdown until Unpause.
        Time.timeScale = 0;
    }

    void Unpause() {
        isPaused = false;
        Time.timeScale = 1;
        // Every unpause costs 2 seconds of countdown, including unpauses from restart and quit;
        // for example, 100 s becomes 98 s.
        countDownTimer -= 2;
        pauseMenuCtrl.Hide();
        countDownTimerGameObject.SetActive(true);
        playerCtrl.SetControlsEnabled(true);
    }

    void QuitGame() {
        // Unpausing first restores time scale 1. The fader's WaitForSeconds runs on scaled time
        // and would not advance at time scale 0.
        Unpause();
        echoCtrl.Quit();
        controlsInfo.Reset();
        fader.FadeOut(Color.white, 1, "TitleScreen");

    }

}
