// Stands in for Unity's UnityEngine.HideInInspector attribute.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class HideInInspector : Attribute
    {
    }
}
