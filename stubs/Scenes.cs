// Stand-in for the engine's scene management (UnityEngine.SceneManagement): the build's scenes,
// the active one, loading at the end of the frame and the sceneLoaded event.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public class AsyncOperation : YieldInstruction { }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCountInBuildSettings { get { return Host.build.Count; } }

        public static Scene GetActiveScene()
        {
            int i = Host.activeScene;
            return new Scene { name = i >= 0 ? Host.build[i].Key : "", buildIndex = i };
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Host.RequestLoad(sceneBuildIndex);
            // Unity's operation can be yielded until the load finishes; this plain one, when
            // yielded in a coroutine, resumes it on the next frame.
            return new AsyncOperation();
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(Host.build.FindIndex(s => s.Key == sceneName));
        }

        internal static void RaiseLoaded(Scene scene)
        {
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try { handler(scene, LoadSceneMode.Single); }
                catch (System.Exception e) { Host.Report(handler.Target as MonoBehaviour, handler.Method.Name, e); }
            }
        }
    }
}
