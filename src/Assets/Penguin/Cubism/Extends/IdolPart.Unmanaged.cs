using System;
using System.Runtime.InteropServices;

namespace Penguin.Cubism.Extends
{
    public partial class IdolPart
    {
        private static readonly string FullNamePrefix = "Part/";

        private unsafe IdolPart(IntPtr unmanagedModel, int index)
        {
            UnmanagedIndex = index;
            Name = Marshal.PtrToStringAnsi((IntPtr)csmGetPartIds(unmanagedModel)[index]);
            FullName = FullNamePrefix + Name;
            DefaultValue = csmGetPartOpacities(unmanagedModel)[index];
            Value = DefaultValue;
        }
    }
}
