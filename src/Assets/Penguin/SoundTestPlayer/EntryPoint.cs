/*
 * Entry point for the sound test scene. On awake it hands itself to the SoundPlayer assigned in
 * the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

using Penguin.View;

namespace Penguin.SoundTestPlayer
{
    /// <summary>
    /// サウンド再生起点クラス
    /// </summary>
    public class EntryPoint : EntryPointBase
    {
        [SerializeField]
        SoundPlayer soundPlayer;

        #region Protected Methods

        /// <summary>
        /// Awake
        /// </summary>
        protected override void OnAwake()
        {
            soundPlayer.BindEntryPoint(this);
        }

        #endregion
    }
}
