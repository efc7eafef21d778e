using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SelmeVel
{
    public static partial class Serialization
    {
        /// <summary>
        /// 型ごとの Serialize メソッド. SerializeXxx(object) が SelmeVel.Structure.Xxx を受け持つ.
        /// </summary>
        private static readonly Dictionary<Type, Func<object, Dictionary<string, object>>> SerializeDict =
            Methods("Serialize").ToDictionary(
                m => StructureType(m.Name.Substring("Serialize".Length)),
                m => (Func<object, Dictionary<string, object>>)Delegate.CreateDelegate(typeof(Func<object, Dictionary<string, object>>), m));

        /// <summary>
        /// 型ごとの Deserialize メソッド. DeserializeXxx(Dictionary) は戻り値の型を受け持つ.
        /// </summary>
        private static readonly Dictionary<Type, Func<Dictionary<string, object>, object>> DeserializeDict =
            Methods("Deserialize").ToDictionary(
                m => m.ReturnType,
                m => (Func<Dictionary<string, object>, object>)(dict => m.Invoke(null, new object[] { dict })));

        private static IEnumerable<MethodInfo> Methods(string prefix)
        {
            return typeof(Serialization).GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
                .Where(m => m.Name.StartsWith(prefix) && m.Name.Length > prefix.Length && !m.IsGenericMethod && m.GetParameters().Length == 1)
                .Where(m => prefix == "Serialize" ? m.GetParameters()[0].ParameterType == typeof(object) : m.GetParameters()[0].ParameterType == typeof(Dictionary<string, object>));
        }

        private static Type StructureType(string name)
        {
            return typeof(Serialization).Assembly.GetType("SelmeVel.Structure." + name);
        }
    }
}
