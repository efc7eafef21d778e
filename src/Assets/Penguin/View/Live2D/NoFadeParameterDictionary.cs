/*
 * Fixed per-idol table of parameter names marked as no-fade; IsNoFade answers a lookup by idol id
 * and parameter name.
 */
using System.Collections.Generic;

namespace Penguin.View.Live2D
{
    static class NoFadeParameterDictionary
    {
        public static bool IsNoFade( int idolId, string parameterName )
        {
            // An unlisted id and a listed id with an empty set both return false: IsNoFade(2,
            // "Parameter/PARAM_EXP_03") and IsNoFade(12, "Parameter/PARAM_EXP_03") give false,
            // while IsNoFade(1, "Parameter/PARAM_EXP_03") gives true.
            return Dict.ContainsKey( idolId ) && Dict[ idolId ].Contains( parameterName );
        }

        static readonly Dictionary<int, HashSet<string>> Dict = new Dictionary<int, HashSet<string>> {
            { 1, new HashSet<string>{ "Parameter/PARAM_EXP_03" } },
            { 2, new HashSet<string>{} },
            { 3, new HashSet<string>{} },
            { 4, new HashSet<string>{ "Parameter/PARAM_EXP_01" } },
            { 5, new HashSet<string>{} },
            { 6, new HashSet<string>{ "Parameter/PARAM_EXP_02" } },
            { 7, new HashSet<string>{ "Parameter/PARAM_EXP_03" } },
            { 8, new HashSet<string>{ "Parameter/PARAM_EXP_02" } },
            { 9, new HashSet<string>{ "Parameter/PARAM_EXP_01" } },
            { 10, new HashSet<string>{} },
            { 11, new HashSet<string>{ "Parameter/PARAM_EXP_01" } },
        };
    }
}
