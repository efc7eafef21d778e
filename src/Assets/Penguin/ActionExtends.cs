/*
 * Invokes an Action of zero to three arguments only when it is non-null and reports whether it
 * ran, so callers can fire optional callbacks without their own null checks.
 */
using System;

namespace Penguin
{
    /// <summary>
    /// Actionのヌルチェックを無くしたもの( 処理が返す値は処理を実行した場合 true )
    /// </summary>
    public static class ActionExtends
    {
        /// <summary>
        /// Actionのヌルチェックを無くしたもの
        /// </summary>
        public static bool NullSafeInvoke( this Action action )
        {
            // A null delegate means nothing to call; returning false lets the caller tell a
            // skipped call from a made one, while exceptions thrown by the delegate still
            // propagate.
            if( action != null ) {
                action();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Action<T>のヌルチェックを無くしたもの
        /// </summary>
        public static bool NullSafeInvoke<T>( this Action<T> action, T arg )
        {
            // Same pattern as the parameterless overload; arg is passed through unchanged and is
            // ignored when the delegate is null.
            if( action != null ) {
                action( arg );
                return true;
            }
            return false;
        }

        /// <summary>
        /// Action<T1, T2>のヌルチェックを無くしたもの
        /// </summary>
        public static bool NullSafeInvoke<T1, T2>( this Action<T1, T2> action, T1 arg1, T2 arg2 )
        {
            if( action != null ) {
                action( arg1, arg2 );
                return true;
            }
            return false;
        }

        /// <summary>
        /// Action<T1, T2, T3>のヌルチェックを無くしたもの
        /// </summary>
        public static bool NullSafeInvoke<T1, T2, T3>( this Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3 )
        {
            if( action != null ) {
                action( arg1, arg2, arg3 );
                return true;
            }
            return false;
        }
    }
}
