// Stands in for Unity's UnityEngine.Application: the data folders (persistentDataPath from PENGUIN_DATA or
// ~/.penguin; dataPath the editor's project Assets), the platform (a Linux player), the log event, OpenURL (printed) and Quit (at the end of the frame
// scripts get OnApplicationQuit and the host stops).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string persistentPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("PENGUIN_DATA");
                    persistentPath = string.IsNullOrEmpty(env)
                        ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".penguin")
                        : env;
                    Directory.CreateDirectory(persistentPath);
                }
                return persistentPath;
            }
        }

        // As the editor answers it: the project's Assets folder (src/Assets, above the program), beside which the
        // editor tools find the repository's masterdata/; else a folder beside the program.
        public static string dataPath
        {
            get
            {
                for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    string assets = Path.Combine(dir.FullName, "src", "Assets");
                    if (Directory.Exists(assets))
                    {
                        return assets;
                    }
                }
                return Path.Combine(AppContext.BaseDirectory, "Data");
            }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static string version
        {
            get { return "1.0.0"; }
        }

        public static int targetFrameRate { get; set; } = -1;

        internal static bool isQuitting { get; private set; }

        public static void Quit()
        {
            isQuitting = true;
            EngineHost.Emit("Application.Quit");
        }

        public static void OpenURL(string url)
        {
            EngineHost.Emit("Application.OpenURL " + url);
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler == null)
            {
                return;
            }
            try
            {
                handler(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                EngineHost.Emit("Exception: " + e.GetType().FullName + ": " + e.Message + " (in logMessageReceived)");
            }
        }

        internal static void Reset()
        {
            persistentPath = null;
            logMessageReceived = null;
            isQuitting = false;
        }
    }
}
