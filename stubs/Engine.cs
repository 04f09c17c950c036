// Stand-in for the rest of Unity's engine API that the scripts call (UnityEngine): time, input,
// cursor, log, resources, audio, camera, rendering, animation and canvas groups. Not Unity's code.
// Nothing is drawn: renderers, materials and textures only hold their values, and the speakers'
// stand-in prints one line for each clip that plays.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime => Host.FrameTime * timeScale;
    }

    public enum KeyCode { A, D, S, W, LeftShift, Escape }

    /// <summary>The keys the host holds; the axes follow A/D and S/W.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal") return Axis(KeyCode.D, KeyCode.A);
            if (axisName == "Vertical") return Axis(KeyCode.W, KeyCode.S);
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        static float Axis(KeyCode plus, KeyCode minus) => (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0);

        internal static void Set(KeyCode key, bool on)
        {
            if (on && held.Add(key)) down.Add(key);
            if (!on) held.Remove(key);
        }

        internal static void EndFrame() => down.Clear();

        internal static void Clear()
        {
            held.Clear();
            down.Clear();
        }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class Resources
    {
        /// <summary>The asset at that path under the Resources folder beside the build, or null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var name = Path.GetFileName(path);
            if (!Directory.Exists(folder) || !Directory.EnumerateFiles(folder, name + ".*").Any()) return null;
            var asset = Activator.CreateInstance<T>();
            asset.name = name;
            return asset;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;

        public void Play() => PlayDelayed(0);

        public void PlayDelayed(float delay)
        {
            playing = clip != null;
            Sound(clip, "");
        }

        public void PlayOneShot(AudioClip clip) => Sound(clip, "");

        public void Stop()
        {
            if (playing) Sound(clip, " stops");
            playing = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Sound(clip, "");

        static void Sound(AudioClip clip, string what)
        {
            if (clip != null) Console.WriteLine("[sound] " + clip.name + what);
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main => Host.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Texture : Object { }

    public class MovieTexture : Texture
    {
        public bool loop { get; set; }
        public void Play() { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public float speed { get; set; } = 1;
        /// <summary>No animation moves the root here.</summary>
        public Vector3 deltaPosition => Vector3.zero;

        public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;

        /// <summary>Moves the value toward the target, reaching it over dampTime.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            parameters.TryGetValue(name, out var current);
            parameters[name] = dampTime > 0 ? Mathf.Lerp(current, value, deltaTime / dampTime) : value;
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }
}
