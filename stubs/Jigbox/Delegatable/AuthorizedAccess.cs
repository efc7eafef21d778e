// Stands in for Jigbox.Delegatable.AuthorizedAccess: marks a method that may be registered by name as an event handler.
using System;

namespace Jigbox.Delegatable
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class AuthorizedAccess : Attribute
    {
    }
}
