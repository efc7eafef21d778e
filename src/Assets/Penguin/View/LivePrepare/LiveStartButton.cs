/*
 * Wraps the live start button. Setup stores the callback and the live, the click handler
 * registered in OnAwake invokes the callback through NullSafeInvoke, and Clickable passes straight
 * through to the underlying button.
 */
using static Penguin.DM.LiveSelectDM;
using Penguin.Extends;
using System;
using Jigbox.Components;

namespace Penguin.View.LivePrepare
{
    using UserLive = DM.LiveSelectDM.UserLive;
    /// <summary>
    /// ライブ開始ボタン
    /// </summary>
    public class LiveStartButton : ViewBase
    {
        UserLive userLive;
        Action liveStartAction;
        
        [UnityEngine.SerializeField] SimpleButton button;

        /// <summary>
        /// ボタンが押せるかどうか
        /// </summary>
        public bool Clickable
        {
            get
            {
                return button.Clickable;
            }

            set
            {
                button.Clickable = value;
            }
        }

        /// <summary>
        /// ボタン情報を登録して、初期化する。
        /// </summary>
        /// <param name="callback">ボタンを押した時に呼ばれるデリゲート</param>
        /// <param name="userLive">キャッシュ情報</param>
        public void Setup(Action callback, UserLive userLive)
        {
            this.userLive = userLive;
            this.liveStartAction = callback;
        }

        protected override void OnAwake()
        {
            // The handler reads liveStartAction when the click happens, so Setup may run before or
            // after OnAwake. A click before Setup passes a null action to NullSafeInvoke.
            button.AddEvent(InputEventType.OnClick, OnClickLiveStart);
        }

        void OnClickLiveStart()
        {
            this.liveStartAction.NullSafeInvoke();
        }
    }
}
