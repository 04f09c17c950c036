/*
 * Drives two screen glitch effects and a looping glitch sound from the distance between the
 * objects named TheEcho and Player. When the echo is active and within gameOverGlitchStartDist,
 * effect strength and loop volume follow that distance. Otherwise a burst, set through the static
 * Burst or StartBurst, holds a fixed intensity until its time runs out, and after that the effects
 * are cleared. Coming within warningGlitchDist fires one burst, and it fires again only after the
 * player has moved back out.
 */
using UnityEngine;
using VideoGlitches;

public class GlitchController : MonoBehaviour
{
    VideoGlitchShift shiftEffect;
    VideoGlitchSpectrumOffset spectrumOffsetEffect;
    Transform echo;
    Transform player;
    AudioSource loopingGlitch;
    static string[] glitches = { "glitch1", "glitch2", "glitch3", "glitch4", "glitch5" };

    //glitch triggers
    public bool warningGlitchTriggered = false;
    public float gameOverGlitchStartDist = 2;
    public float warningGlitchDist = 5;
    /// <summary>
    /// Static so any script can start a burst without an instance; all instances share the same
    /// burst state.
    /// </summary>
    public static float burstDuration = 0;
    public static float burstIntensity = 0.5f;

    void Start () {
        echo = GameObject.Find("TheEcho").transform;
        player = GameObject.Find("Player").transform;
        shiftEffect = GetComponent<VideoGlitchShift>();
        spectrumOffsetEffect = GetComponent<VideoGlitchSpectrumOffset>();
        loopingGlitch = GetComponent<AudioSource>();
    }
    
    void Update () {
        float echoDis = Vector3.Distance(echo.position, player.position);
        // Helpers.Map is given distance 0..gameOverGlitchStartDist against 1..0, and the result is
        // clamped to 0..100, so distances beyond the range give 0.
        float gameOverAmplitude = Mathf.Clamp(Helpers.Map(echoDis, 0, gameOverGlitchStartDist, 1, 0), 0, 100);

        //warning trigger
        if (echoDis <= warningGlitchDist && !warningGlitchTriggered) {
            warningGlitchTriggered = true;
            Burst(0.2f, 1);
        }
        else if (echoDis > warningGlitchDist && warningGlitchTriggered) {
            warningGlitchTriggered = false;
        }

        // The game-over range takes priority: while in it, the burst timer does not count down.
        if (echoDis <= gameOverGlitchStartDist && echo.gameObject.activeSelf) {
            shiftEffect.amplitude = gameOverAmplitude;
            spectrumOffsetEffect.strength = gameOverAmplitude;
            loopingGlitch.volume = gameOverAmplitude;
        }
        else if (burstDuration > 0) {
            burstDuration -= Time.deltaTime;
            spectrumOffsetEffect.strength = burstIntensity;
            shiftEffect.amplitude = burstIntensity;
            if (burstDuration < 0) {
                burstDuration = 0;
            }
        }
        else if (shiftEffect.amplitude > 0) {
            shiftEffect.amplitude = 0;
            spectrumOffsetEffect.strength = 0;
            loopingGlitch.volume = 0;
        }

    }

    public static void Burst(float duration, float intensity) {
        burstDuration = duration;
        burstIntensity = intensity;
        // Random.Range with integers excludes the upper bound, so this picks one of the five
        // glitch sounds.
        SoundEffects.playSound(glitches[Random.Range(0, glitches.Length)]);
    }

    public static void StartBurst(float duration, float intensity) {
        burstDuration = duration;
        burstIntensity = intensity;
        SoundEffects.playSound("start glitch");
    }

}
