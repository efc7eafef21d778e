// Stands in for Unity's UnityEngine.AndroidJavaClass: a Java class (no Java runtime here; see AndroidJavaObject).
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
