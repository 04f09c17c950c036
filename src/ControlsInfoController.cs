/*
 * Shows and hides four control-hint images (move, look, restart, run) found as named children.
 * Each Show call starts its own ShowHide coroutine, so several hints can be on screen at once and
 * the same hint can be started twice. Reset only disables the four images; it does not stop
 * coroutines that are already running.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ControlsInfoController : MonoBehaviour
{
    public const float DISPLAY_TIME = 3.5f;
    GameObject move;
    GameObject look;
    GameObject restart;
    GameObject run;

    void Start () {
        move = transform.Find("InfoMove").gameObject;
        look = transform.Find("InfoLook").gameObject;
        restart = transform.Find("InfoRestart").gameObject;
        run = transform.Find("InfoRun").gameObject;

        Reset();
    }

    void Update() {

    }

    /// <summary>
    /// Called from Start and by GameController when a level ends or the game quits, so every hint
    /// starts hidden.
    /// </summary>
    public void Reset() {
        move.GetComponent<Image>().enabled = false;
        look.GetComponent<Image>().enabled = false;
        restart.GetComponent<Image>().enabled = false;
        run.GetComponent<Image>().enabled = false;
    }

    public void ShowMove(float delay = 0, float display = DISPLAY_TIME) {
        StartCoroutine(ShowHide(move, delay, display));
    }

    public void ShowLook(float delay = 0, float display = DISPLAY_TIME) {
        StartCoroutine(ShowHide(look, delay, display));
    }
    public void ShowRestart(float delay = 0, float display = DISPLAY_TIME) {
        StartCoroutine(ShowHide(restart, delay, display));
    }
    public void ShowRun(float delay = 0, float display = DISPLAY_TIME) {
        StartCoroutine(ShowHide(run, delay, display));
    }

    /// <summary>
    /// Waits delay seconds, then sets the animator's show flag and enables the image. It holds for
    /// display seconds, clears the flag, and disables the image one second later. For example,
    /// ShowMove(3.1f) with the default display time shows the hint from 3.1 s to 6.6 s and disables
    /// the image at 7.6 s.
    /// </summary>
    public IEnumerator ShowHide(GameObject obj, float delay, float display) {
        var animator = obj.GetComponent<Animator>();
        var image = obj.GetComponent<Image>();
        yield return new WaitForSeconds(delay);
        animator.SetBool("show", true);
        image.enabled = true;
        yield return new WaitForSeconds(display);
        animator.SetBool("show", false);
        yield return new WaitForSeconds(1);
        image.enabled = false;
        yield return null;
    }

}
