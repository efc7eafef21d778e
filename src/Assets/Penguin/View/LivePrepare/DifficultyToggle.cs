/*
 * Drives difficulty selection on the live screen. Setup gives each LiveMusicDifficulty element its
 * LiveDifficulty and matching info, or null when that difficulty is absent. OnAwake must run
 * before any toggle change. It finds the ToggleGroup and registers UpdateToggle. UpdateToggle
 * re-raises the selection as OnActiveToggleChanged, then tweens every element's minWidth over 0.1
 * s, widening the active one to 71 and collapsing the rest to 0.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Jigbox.Components;
using Jigbox.Tween;
using UnityEngine;
using UnityEngine.UI;

using Penguin.DM.Dbapi;
using Penguin.DM;
using static Penguin.DM.LiveSelectDM;

namespace Penguin.View.LivePrepare
{
    /// <summary>
    ///  live画面（発動）で使用する難易度選択の為のトグルコントローラー
    /// </summary>
    public class DifficultyToggle : ViewBase
    {
        [SerializeField]
        private LiveMusicDifficulty[] difficultyElements;

        private Jigbox.Components.ToggleGroup toggle;

        private TweenSingle tween;

        public event Action<int> OnActiveToggleChanged;

        /// <summary>
        /// For each element, x holds its minWidth when a tween starts and y holds the target;
        /// OnAwake sizes the array to match difficultyElements.
        /// </summary>
        private Vector2[] paramters;

        /// <summary>
        ///  難易度情報を設定
        /// </summary>
        public void Setup(Dictionary<Penguin.DM.Dbapi.LiveDifficulty,
            Penguin.DM.LiveSelectDM.LiveDifficultyInfo> difficulties)
        {
            var keys = difficulties.Keys.ToArray();

            var names = Enum.GetNames(typeof(LiveDifficulty));
            int i = 0;

            // Elements are paired with enum values by position, so difficultyElements must hold
            // one entry per LiveDifficulty, in declaration order.
            foreach (LiveDifficulty type in Enum.GetValues(typeof(LiveDifficulty)))
            {
                LiveMusicDifficulty ele = difficultyElements[i];

                ele.Setup(type,
                    difficulties.ContainsKey(type) == true ?
                    difficulties[type] : null);


                i++;
            }

        }

        public int Index
        {
            get { return toggle.ActiveToggleIndex; }
            set { toggle.SetActive(value); }
        }

        /// <summary>
        ///  表示のアクティブにする難易度を設定
        /// </summary>
        public LiveDifficulty Difficulty
        {
            // Toggle indices are offset by one from enum values: index 0 reads as value 1, and
            // setting value 1 selects index 0.
            get { return (LiveDifficulty)toggle.ActiveToggleIndex + 1; }
            set { toggle.SetActive((int)value - 1); }
        }

        /// <summary>
        /// 初期処理
        /// </summary>
        protected override void OnAwake()
        {
            this.tween = new TweenSingle();
            this.paramters = new Vector2[this.difficultyElements.Length];
            this.toggle = GetComponent<Jigbox.Components.ToggleGroup>();
            // The handler is named by a string, so renaming UpdateToggle needs this argument
            // changed too.
            this.toggle.OnActiveToggleChangedDelegates.Add(this,"UpdateToggle", 0);
        }

        private void UpdateToggle(int index)
        {
            if (this.OnActiveToggleChanged != null)
            {
                this.OnActiveToggleChanged(index);
            }

            for (int i = 0; i < this.difficultyElements.Length; i++)
            {
                // Starting from the current width lets a new selection take over mid-animation
                // without a jump.
                this.paramters[i].x = this.difficultyElements[i].Element.minWidth;
                this.paramters[i].y = (i == this.toggle.ActiveToggleIndex) ? 71.0f : 0.0f;
            }

            // Killing the running tween keeps two tweens from writing minWidth at once when the
            // selection changes quickly.
            this.tween.Kill();
            this.tween.Begin = 0.0f;
            this.tween.Final = 1.0f;
            this.tween.Duration = 0.1f;
            this.tween.OnUpdate(
                (tween) =>
                {
                    for (int i = 0; i < this.difficultyElements.Length; i++)
                    {
                        this.difficultyElements[i].Element.minWidth = Mathf.Lerp(this.paramters[i].x, this.paramters[i].y, tween.Value);
                    }
                });
            this.tween.Start();
        }
    }
}
