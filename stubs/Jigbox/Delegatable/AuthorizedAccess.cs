// Stands in for Jigbox's AuthorizedAccess: marks a method that may be registered by name as an event handler.
// In the global namespace: its users import Jigbox.Components only, Jigbox only, or Jigbox.Delegatable.
using System;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
public sealed class AuthorizedAccess : Attribute
{
}
