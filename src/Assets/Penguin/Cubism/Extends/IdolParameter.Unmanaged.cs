using System;
using System.Runtime.InteropServices;

namespace Penguin.Cubism.Extends
{
    public partial class IdolParameter
    {
        private static readonly string FullNamePrefix = "Parameter/";

        private unsafe IdolParameter(IntPtr unmanagedModel, int index)
        {
            UnmanagedIndex = index;
            Name = Marshal.PtrToStringAnsi((IntPtr)csmGetParameterIds(unmanagedModel)[index]);
            FullName = FullNamePrefix + Name;
            DefaultValue = csmGetParameterDefaultValues(unmanagedModel)[index];
            Value = DefaultValue;
        }
    }
}
