using UnityEngine;

/// <summary>
/// The game's sound clips, loaded by name from Resources/Sounds.
/// </summary>
public static class SoundEffects {

    public static AudioClip getAudioClip(string name) {
        return Resources.Load<AudioClip>("Sounds/" + name);
    }

    /// <summary>
    /// Plays the clip at the main camera, so it is heard at full volume.
    /// </summary>
    public static void playSound(string name) {
        AudioSource.PlayClipAtPoint(getAudioClip(name), Camera.main.transform.position);
    }
}
