/*
 * Shows one titled HUD panel at a time by fading the whole CanvasGroup's alpha with delayed
 * coroutines. Each Show method first calls HideAll, which stops both fades and hides every panel,
 * then activates its own panel and starts its fades; Start must have run first so the panel fields
 * are set. The component is disabled while hidden, enabled when a fade-in's delay ends, and
 * disabled again when a fade-out finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HudController : MonoBehaviour {

	private CanvasGroup mainCanvas;
	private GameObject levelTitle;
	private GameObject levelCompleteTitle;
	private GameObject startMessageTitle;
	private GameObject endMessageTitle;
	private GameObject timesUpMessageTitle;
	private GameObject firstBreachMessageTitle;

	private bool isPauseVisible;

	private float fadeSpeed = 0.25f;					// Speed that the HUD fades in and out.
	private float smoothness = 0.02f;
	public float levelStartDisplayTime = 3f;
	public float levelCompleteDisplayTime = 3f;
	public float startMessageDelayTime = 1f;
	public float startMessageDisplayTime = 1.5f;
	public float firstBreachMessageDisplayTime = 2f;
	public float endMessageDelayTime = 1f;


	/// <summary>
	/// Indexed with levelNumber-1, so a level number outside 1 to 10 throws an index-out-of-range
	/// exception.
	/// </summary>
	string[] chineseNumber = { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十" }; 


	void Start () {
		this.mainCanvas = this.gameObject.GetComponent<CanvasGroup>();
		this.levelTitle = this.transform.Find("LevelTitle").gameObject;
		this.levelTitle.SetActive(false);
		this.levelCompleteTitle = this.transform.Find("LevelCompleteTitle").gameObject;
		this.levelCompleteTitle.SetActive(false);
		this.startMessageTitle = this.transform.Find("StartMessageTitle").gameObject;
		this.startMessageTitle.SetActive(false);
		this.endMessageTitle = this.transform.Find("EndMessageTitle").gameObject;
		this.endMessageTitle.SetActive(false);
		this.timesUpMessageTitle = this.transform.Find("TimesUpMessageTitle").gameObject;
		this.timesUpMessageTitle.SetActive(false);
		this.firstBreachMessageTitle = this.transform.Find("FirstBreachMessageTitle").gameObject;
		this.firstBreachMessageTitle.SetActive(false);

		this.mainCanvas.alpha = 0f;
		this.enabled = false;
	}
	
	void Update () {
	}

	public void HideLevelStart() {
	}
	public void ShowLevelStart(string levelName, string levelChineseName, int levelNumber) {
		this.HideAll ();
		SoundEffects.playSound ("title typing");
		this.levelTitle.SetActive (true);
		this.SetTitles (this.levelTitle, chineseNumber[levelNumber-1], "LEVEL " + levelNumber, levelName, levelChineseName);
		// Both fades start at once; the fade-out waits levelStartDisplayTime before lowering
		// alpha, so the panel stays up about that long.
		StartCoroutine ("FadeToOpaque", 0f);
		StartCoroutine ("FadeToTransparent", this.levelStartDisplayTime);
	}
	public void ShowLevelComplete(string levelName, string levelChineseName, int levelNumber) {
		this.HideAll ();
		this.levelCompleteTitle.SetActive (true);
		this.SetTitles (this.levelCompleteTitle, chineseNumber[levelNumber-1], "UNLOCKED", levelName, levelChineseName);
		StartCoroutine ("FadeToOpaque", 0f);
		StartCoroutine ("FadeToTransparent", this.levelCompleteDisplayTime);
	}
	public void ShowStartMessage() {
		this.HideAll ();
		this.startMessageTitle.SetActive (true);
		StartCoroutine ("FadeToOpaque", this.startMessageDelayTime);
		// The fade-out delay adds both times so it begins after the delayed fade-in plus the
		// display time; with 1 and 1.5, fading out starts 2.5 seconds after the call.
		StartCoroutine ("FadeToTransparent", this.startMessageDelayTime + this.startMessageDisplayTime);
	}
	public void ShowEndMessage() {
		this.HideAll ();
		this.endMessageTitle.SetActive (true);
		// No fade-out is started, so this panel stays visible until another Show call hides it.
		StartCoroutine ("FadeToOpaque", this.endMessageDelayTime);
	}
	public void ShowTimesUpMessage() {
		this.HideAll ();
		this.timesUpMessageTitle.SetActive (true);
		StartCoroutine ("FadeToOpaque", this.endMessageDelayTime);
	}
	public void ShowFirstBreachMessage() {
		this.HideAll ();
		this.firstBreachMessageTitle.SetActive (true);
		StartCoroutine ("FadeToOpaque", 0f);
		StartCoroutine ("FadeToTransparent", this.firstBreachMessageDisplayTime);
	}

	/// <summary>
	/// Expects the title object to hold Header/Left/Text, Header/Right/Text, Content/Panel/MainText
	/// and Content/Panel/ExtraText children with Text components; header1 fills the left header and
	/// header2 the right.
	/// </summary>
	private void SetTitles(GameObject titleGO, string header1, string header2, string main1, string main2) {
		titleGO.transform.Find("Header/Left/Text").GetComponent<Text>().text = header1;
		titleGO.transform.Find("Header/Right/Text").GetComponent<Text>().text = header2;
		titleGO.transform.Find("Content/Panel/MainText").GetComponent<Text>().text = main1;
		titleGO.transform.Find("Content/Panel/ExtraText").GetComponent<Text>().text = main2;
	}

	void FadeOut() {
		StartCoroutine ("FadeToTransparent");
	}
	void FadeIn() {
		StartCoroutine ("FadeToOpaque");
	}

	void HideAll(){
		// Stopping by name works because every fade here is started by its string name.
		StopCoroutine ("FadeToTransparent");
		StopCoroutine ("FadeToOpaque");
		this.mainCanvas.alpha = 0f;
		this.levelTitle.SetActive (false);
		this.levelCompleteTitle.SetActive (false);
		this.startMessageTitle.SetActive (false);
		this.endMessageTitle.SetActive (false);
		this.timesUpMessageTitle.SetActive (false);
		this.firstBreachMessageTitle.SetActive (false);
	}

	public IEnumerator FadeToTransparent(float delay = 0f) {
		float progress = 0f;
		// With smoothness 0.02 and fadeSpeed 0.25, progress grows by 0.08 per step, passing 1
		// after 13 steps.
		float increment = smoothness / fadeSpeed; //The amount of change to apply.

		yield return new WaitForSeconds (delay);

		while (true) {
			// Each lerp starts from the alpha already reached, so every step removes a growing
			// fraction of what remains.
			this.mainCanvas.alpha = Mathf.Lerp(this.mainCanvas.alpha, 0f, progress);

			// Snaps to zero at 0.05 so the fade ends without waiting for progress to reach 1.
			if (this.mainCanvas.alpha <= 0.05f) {
				this.mainCanvas.alpha = 0f;

				//Disable the script
				enabled = false;
				yield break;
			}

			progress += increment;

			yield return new WaitForSeconds(smoothness);
		}
	}
	
	public IEnumerator FadeToOpaque(float delay = 0f) {
		float progress = 0f;
		float increment = smoothness / fadeSpeed; //The amount of change to apply.

		yield return new WaitForSeconds (delay);

		this.enabled = true;

		while (true) {
			this.mainCanvas.alpha = Mathf.Lerp(this.mainCanvas.alpha, 1f, progress);

			if (this.mainCanvas.alpha >= 0.95f) {
				this.mainCanvas.alpha = 1f;
				yield break;
			}

			progress += increment;

			yield return new WaitForSeconds(smoothness);
		}
	}

}
