// Stands in for Unity's UnityEngine.ExecuteInEditMode attribute.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
