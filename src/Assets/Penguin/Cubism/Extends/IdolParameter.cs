/*
 * Wraps the Cubism core's parameter list. Create asks the core for the count and builds one
 * IdolParameter per index through the (model, index) constructor, so each array position equals
 * the core's index.
 */
using System;
using System.Runtime.InteropServices;

namespace Penguin.Cubism.Extends
{
    public partial class IdolParameter
    {
        public string Name { get; private set; }
        public string FullName { get; private set; }
        public float Value { get; set; }
        public float DefaultValue { get; private set; }
        public int UnmanagedIndex { get; private set; }

        [DllImport("Live2DCubismCore")]
        private static extern int csmGetParameterCount(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static unsafe extern char** csmGetParameterIds(IntPtr model);

        [DllImport("Live2DCubismCore")]
        private static unsafe extern float* csmGetParameterDefaultValues(IntPtr model);
        
        public static IdolParameter[] Create(IntPtr unmanagedModel)
        {
            // A count of zero returns an empty array, and the model pointer must stay valid while
            // the loop runs.
            var parameters = new IdolParameter[csmGetParameterCount(unmanagedModel)];
            for (int i = 0; i < parameters.Length; i++)
            {
                parameters[i] = new IdolParameter(unmanagedModel, i);
            }
            return parameters;
        }
    }
}
