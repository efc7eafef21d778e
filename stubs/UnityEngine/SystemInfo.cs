// Stands in for Unity's UnityEngine.SystemInfo: describes the host machine.
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }

        public static string deviceModel
        {
            get { return "Penguin Player"; }
        }

        public static string processorType
        {
            get { return RuntimeInformation.ProcessArchitecture.ToString(); }
        }

        public static string graphicsDeviceName
        {
            get { return "Null Device"; }
        }
    }
}
