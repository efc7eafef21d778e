/*
 * A selectable indicator for a looping scroll that shows one of two icons and reports its own
 * index when tapped. The owner calls Initialize(int, Action<int>) to give the index and callback,
 * then drives the icons through OnSelect and OnDeselect.
 */
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.Extends;
using System;
using UnityEngine;

namespace Penguin.View.Common.Bullets
{
    /// <summary>
    /// ループスクロール用バレット.
    /// </summary>
    public class Bullet : BulletBase
    {
        [SerializeField]
        private SimpleButton bulletButton;

        [SerializeField]
        private GameObject enabledIcon;

        [SerializeField]
        private GameObject disabledIcon;

        private int index;

        private Action<int> onBulletClicked;

        /// <summary>
        /// 必須オーバーライド.
        /// </summary>
        public override void Initialize()
        {
        }

        /// <summary>
        /// 追加初期化処理.
        /// </summary>
        /// <param name="i">インデックス</param>
        public void Initialize(int i, Action<int> onClicked)
        {
            this.index = i;
            this.onBulletClicked = onClicked;
            // Every bullet starts out deselected, showing the disabled icon.
            this.OnDeselect();
            // The lambda reads the fields at click time, so a bullet initialized with index 3
            // passes 3 to the stored callback.
            this.bulletButton.AddEvent(InputEventType.OnClick, () => onBulletClicked.NullSafeInvoke(index));
        }

        /// <summary>
        /// 選択を反映.
        /// </summary>
        public override void OnSelect()
        {
            enabledIcon.SetActive(true);
            disabledIcon.SetActive(false);
        }

        /// <summary>
        /// 非選択を反映.
        /// </summary>
        public override void OnDeselect()
        {
            enabledIcon.SetActive(false);
            disabledIcon.SetActive(true);
        }
    }
}
