// Stands in for Unity's UnityEngine.SerializeField attribute.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class SerializeField : Attribute
    {
    }
}
