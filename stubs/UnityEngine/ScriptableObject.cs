// Stands in for Unity's UnityEngine.ScriptableObject: a data asset made by script or loaded blank.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject o = (ScriptableObject)ObjectCloner.NewInstance(type);
            MessageTable.SendToObject(o, "Awake");
            return o;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }
}
