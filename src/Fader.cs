/*
 * Moves a full-screen Image between transparent and a solid colour. FadeOut and FadeIn store the
 * speed, and for FadeOut an optional scene name, in fields and then start a coroutine. Every
 * smoothness seconds the coroutine lerps the image's current colour toward the target. FadeToColor
 * snaps to the target at alpha 0.95, loads the stored scene if one was given and raises
 * OnFadeOutDone. FadeToClear snaps to clear at alpha 0.05, disables the image and raises
 * OnFadeInDone. Both events are static, so listeners hear every Fader.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class Fader : MonoBehaviour
{
    public delegate void FadeOutDoneAction();
    public delegate void FadeInDoneAction();
    public static event FadeOutDoneAction OnFadeOutDone;
    public static event FadeInDoneAction OnFadeInDone;

    Image fadeImage;
    float fadeSpeed = 1.5f;
    float smoothness = 0.02f;
    /// <summary>
    /// Holds the scene to load when a fade-out ends; an empty value means the fade-out loads no
    /// scene.
    /// </summary>
    string toSceneName = string.Empty;

    void Start ()
    {
        fadeImage = gameObject.GetComponent<Image>();
    }
	
	void Update ()
    {
		
	}

    public void FadeOut(Color color, float speed, string sceneName = "") {
        fadeSpeed = speed;
        toSceneName = sceneName;
        StartCoroutine("FadeToColor", color);
        Debug.Log("Attempting to load: "+sceneName);
    }

    public void FadeIn(float speed, float delay = 0) {
        fadeSpeed = speed;
        StartCoroutine(FadeToClear(delay));
    }

    public IEnumerator FadeToColor(Color color) {
        float progress = 0;
        // With smoothness 0.02 and speed 1, progress grows by 0.02 every 0.02 s. Each step lerps
        // from the colour already moved, so the fade speeds up as it goes and ends once alpha
        // crosses the threshold.
        float increment = smoothness / fadeSpeed;
        fadeImage.enabled = true;
        for (;;) {
            fadeImage.color = Color.Lerp(fadeImage.color, color, progress);
            
            if (fadeImage.color.a >= 0.95f) {
                fadeImage.color = color;
                // The name is cleared after loading so a later fade-out does not load the same
                // scene again.
                if (toSceneName != string.Empty) {
                    SceneManager.LoadScene(toSceneName);
                    toSceneName = string.Empty;
                }
                if (OnFadeOutDone != null) {
                    OnFadeOutDone();
                }
                yield break;
            }

            progress += increment;
            yield return new WaitForSeconds(smoothness);
        }
    }

    public IEnumerator FadeToClear (float delay) {
        float progress = 0;
        float increment = smoothness / fadeSpeed;
        // The delay runs before any colour change, so the image stays as it is for that time.
        yield return new WaitForSeconds(delay);
        for (;;) {
            // Fades toward transparent white; the last step snaps to Color.clear.
            fadeImage.color = Color.Lerp(fadeImage.color, new Color(1, 1, 1, 0), progress);
            
            if (fadeImage.color.a <= 0.05f) {
                fadeImage.color = Color.clear;
                fadeImage.enabled = false;
                if (OnFadeInDone != null) {
                    OnFadeInDone();
                }
                yield break;
            }

            progress += increment;
            yield return new WaitForSeconds(smoothness);
        }
    }
}
