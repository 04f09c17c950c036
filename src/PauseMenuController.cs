/*
 * Turns clicks on the Restart and Quit buttons under ButtonContainer into the static events
 * OnRestartLevel and OnQuitGame, raised only when a handler is subscribed. Show and Hide switch
 * the menu's object active or inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuController : MonoBehaviour {

    public delegate void RestartLevelAction();
    public delegate void QuitGameAction();
    public static event RestartLevelAction OnRestartLevel;
    public static event QuitGameAction OnQuitGame;

    void Start () {
        this.transform.Find("ButtonContainer/Restart").GetComponent<Button>().onClick.AddListener(() => {
            if (OnRestartLevel != null) {
                OnRestartLevel();
            }
        });
        this.transform.Find("ButtonContainer/Quit").GetComponent<Button>().onClick.AddListener(() => {
            if (OnQuitGame != null) {
                OnQuitGame();
            }
        });
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
