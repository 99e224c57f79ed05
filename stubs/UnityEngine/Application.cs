// Stand-in for the Unity engine's Application: scene loading by name (done by EngineHost at the end
// of the frame, through the host's scene table and loader), the loaded scene's name and index, the
// platform (an Android phone), the frame-rate setting and Quit.
namespace UnityEngine
{
    public sealed class Application
    {
        public static string loadedLevelName { get; internal set; } = "";

        public static int loadedLevel { get; internal set; } = -1;

        public static int targetFrameRate { get; set; } = -1;

        public static int levelCount
        {
            get { return EngineHost.Scenes.Count; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        /// <summary>Loads the scene at the end of the current frame.</summary>
        public static void LoadLevel(string name)
        {
            EngineHost.RequestLoad(name, null);
        }

        /// <summary>Loads the scene at the end of the current frame; the operation is done once it has loaded.</summary>
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            AsyncOperation operation = new AsyncOperation();
            return EngineHost.RequestLoad(levelName, operation) ? operation : null;
        }

        /// <summary>Records the request (EngineHost.QuitRequested) and sends OnApplicationQuit.</summary>
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            EngineHost.Quit();
        }

        internal static void ResetState()
        {
            loadedLevelName = "";
            loadedLevel = -1;
            targetFrameRate = -1;
        }
    }
}
