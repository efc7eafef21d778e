/*
 * Thin wrappers over UnityEngine.Random.Range for ints with an exclusive max; Range(5) returns 0
 * to 4.
 */
using UnityEngine;
namespace SelmeVel {

    public static class UIRandom
    {
        public static int Range( int min, int max )
        {
            return Random.Range( min, max );
        }

        public static int Range( int max )
        {
            return Range( 0, max );
        }
    }
}
