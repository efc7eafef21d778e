// Stands in for Unity's UnityEngine.AddComponentMenu attribute (an editor menu entry).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName, int order)
        {
        }
    }
}
