// Stand-in for Unity's scene management (UnityEngine.SceneManagement): the scenes are those the
// host registers with StandIn.Host. Not Unity's code.
using StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void LoadScene(string sceneName) => Host.LoadAtEndOfFrame(sceneName);
    }
}
