// Stands in for Unity's UnityEngine.AndroidJavaRunnable: code handed to a Java thread.
namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();
}
