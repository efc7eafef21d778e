/*
 * Shows or hides the result-screen background band at once by toggling its GameObject, completing
 * each completer immediately with no animation.
 */
using Jackpot;
using Jigbox.Tween;
using Penguin.AsyncRunner;
using Penguin.Extends;
using Penguin.View.Common;
using UnityEngine;

namespace Penguin.View.LiveResult
{
    /// <summary>
    /// リザルト画面背景の帯状のデザイン部品の制御
    /// </summary>
    public class BackgroundBand : ViewBase, IUIAnimation
    {
        /// <inheritdoc/>
        public ICompleter PlayShowAnimation()
        {
            return new Completer((complete) =>
            {
                gameObject.SetActive(true);
                complete();
            });
        }

        /// <inheritdoc/>
        public ICompleter PlayHideAnimation()
        {
            return new Completer((complete) =>
            {
                gameObject.SetActive(false);
                complete();
            });
        }
    }
}
