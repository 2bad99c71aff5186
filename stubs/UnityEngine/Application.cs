// Stand-in for Unity's Application: never the editor, always playing; scenes are loaded by
// the builders a host registered with EngineLoop.RegisterScene.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The environment variable that points the persistent data folder somewhere.</summary>
        public const string PersistentDataPathVariable = "UNITY_PERSISTENT_DATA_PATH";

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string loadedLevelName { get; private set; } = "";

        /// <summary>Set once Quit was called.</summary>
        public static bool quitRequested { get; private set; }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(PersistentDataPathVariable);
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void LoadLevel(string name)
        {
            EngineLoop.LoadLevel(name, false);
        }

        public static void LoadLevelAdditive(string name)
        {
            EngineLoop.LoadLevel(name, true);
        }

        public static void Quit()
        {
            quitRequested = true;
            EngineLoop.ApplicationQuit();
        }

        internal static void SetLoadedLevel(string name)
        {
            loadedLevelName = name;
        }

        internal static void Reset()
        {
            loadedLevelName = "";
            quitRequested = false;
        }
    }
}
