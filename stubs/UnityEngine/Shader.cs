// Stands in for Unity's UnityEngine.Shader: a named shader (nothing is drawn).
namespace UnityEngine
{
    public sealed class Shader : Object
    {
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }
}
