// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode): loading a scene by
// name clears the objects not kept by DontDestroyOnLoad and builds the view Scenes/<name> if there is one,
// at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex => -1;
        public bool isLoaded => true;
        public bool IsValid() => true;
    }

    public static class SceneManager
    {
        static Scene s_Active = new Scene { name = "" };

        public static Scene GetActiveScene() => s_Active;

        static string s_PendingName;
        static LoadSceneMode s_PendingMode;
        static AsyncOperation s_PendingOperation;

        // As in the engine, the scene is loaded at the end of the current frame (EngineLoop.RunFrame).
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (s_PendingOperation != null) s_PendingOperation.isDone = true;
            s_PendingName = sceneName;
            s_PendingMode = mode;
            s_PendingOperation = new AsyncOperation { isDone = false };
            return s_PendingOperation;
        }

        internal static void LoadPending()
        {
            if (s_PendingName == null) return;
            string sceneName = s_PendingName;
            AsyncOperation operation = s_PendingOperation;
            s_PendingName = null;
            s_PendingOperation = null;
            if (s_PendingMode == LoadSceneMode.Single)
            {
                EngineLoop.ClearScene();
                s_Active = new Scene { name = sceneName };
            }
            GameObject view = Resources.Load("Scenes/" + sceneName, typeof(GameObject)) as GameObject;
            if (view != null) Object.Instantiate(view).name = view.name;
            operation.isDone = true;
        }

        internal static void Reset()
        {
            s_Active = new Scene { name = "" };
            s_PendingName = null;
            s_PendingOperation = null;
        }
    }
}
