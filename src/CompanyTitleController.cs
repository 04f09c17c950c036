/*
 * Fades the scene in through the sibling ScreenFader, waits 2.5 seconds in a coroutine, then fades
 * to white and loads TitleScreen.
 */
using UnityEngine;
using System.Collections;

public class CompanyTitleController : MonoBehaviour
{
    Fader fader;

    void Start () {
        fader = transform.parent.Find("ScreenFader").GetComponent<Fader>();
        fader.FadeIn(1);
        StartCoroutine("FadeOut");
    }

    public IEnumerator FadeOut() {
        yield return new WaitForSeconds(2.5f);
        fader.FadeOut(Color.white, 1, "TitleScreen");
    }
}
