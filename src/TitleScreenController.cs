/*
 * Title screen that unlocks the cursor, wires the PlayDemo button to start the first level, and
 * fades in through a sibling ScreenFader when one exists; without a fader the scene loads
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TitleScreenController : MonoBehaviour {

    public string firstLevelName = "Alpha Go";

    private Button playDemoButton;
    private Fader fader;

    void Start () {
        Cursor.lockState = CursorLockMode.None;
        
        this.playDemoButton = this.transform.Find("ButtonContainer/PlayDemo").GetComponent<Button>();
        this.fader = this.transform.parent.Find("ScreenFader")?.GetComponent<Fader>();

        this.playDemoButton.onClick.AddListener(() => {
            Debug.Log("START BUTTON CLICKED");
            StartGame();
        });

        if(this.fader != null) {
            this.fader.FadeIn(1f, 0f);
        }
    }

	void Update() {
		
	}

    private void StartGame() {

        if(this.fader != null) {
            // Passes the scene name to the fader instead of loading it here.
            this.fader.FadeOut(Color.white, 1f, firstLevelName);
        } else {
            SceneManager.LoadScene(firstLevelName);
        }
    }

}
