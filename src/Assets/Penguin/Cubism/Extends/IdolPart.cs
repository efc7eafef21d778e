/*
 * Mirrors IdolParameter for model parts. Create builds one IdolPart per core index through the
 * (model, index) constructor, in the core's order.
 */
using System;
using System.Runtime.InteropServices;

namespace Penguin.Cubism.Extends
{
    public partial class IdolPart
    {
        public string Name { get; private set; }
        public string FullName { get; private set; }
        public float Value { get; set; }
        public float DefaultValue { get; private set; }
        public int UnmanagedIndex { get; private set; }

        [DllImport("Live2DCubismCore")]
        private static extern int csmGetPartCount(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static unsafe extern char** csmGetPartIds(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static unsafe extern float* csmGetPartOpacities(IntPtr model);

        public static IdolPart[] Create(IntPtr unmanagedModel)
        {
            // Each array position equals the part's index in the core, and a model with no parts
            // yields an empty array.
            var parts = new IdolPart[csmGetPartCount(unmanagedModel)];
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = new IdolPart(unmanagedModel, i);
            }

            return parts;
        }
    }
}
