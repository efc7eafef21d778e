using UnityEngine;

using Penguin.DM.Dbapi;
using Penguin.View.Common;

namespace SelmeVel
{
    /// <summary>
    /// LoadingSubject.
    /// </summary>
    internal static class LoadingSubject
    {
        /// <summary>
        /// Ons the start.
        /// </summary>
        public static void OnStart(bool isGuarded)
        {
            Loading.Show(isGuarded ? Loading.LoadingType.NET : Loading.LoadingType.NONE);
        }

        /// <summary>
        /// Ons the finish.
        /// </summary>
        public static void OnFinish(bool isGuarded)
        {
            Loading.Hide(isGuarded ? Loading.LoadingType.NET : Loading.LoadingType.NONE);
        }
    }
}
