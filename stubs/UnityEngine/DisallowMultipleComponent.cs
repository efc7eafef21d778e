// Stands in for Unity's UnityEngine.DisallowMultipleComponent attribute.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }
}
