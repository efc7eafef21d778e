/*
 * Fixed lookup telling whether a given parameter of a given motion is applied additively.
 */
using System.Collections.Generic;

namespace Penguin.View.Live2D
{
    static class AdditiveMotionDictionary
    {
        public static bool IsAdditive( string motionName, string paramName )
        {
            // An unknown motion returns false instead of throwing, because the key is checked
            // before indexing.
            return Dict.ContainsKey( motionName ) && Dict[ motionName ].Contains( paramName );
        }

        static readonly Dictionary<string, HashSet<string>> Dict = new Dictionary<string, HashSet<string>> {
            { "mtn_any_eye_18", new HashSet<string>{ "Parameter/PARAM_EYE_BALL_X", "Parameter/PARAM_EYE_BALL_Y" } },
        };
    }
}
