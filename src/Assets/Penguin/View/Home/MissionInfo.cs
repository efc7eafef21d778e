/*
 * Shows the mission panel on the home screen: Setup picks the focused mission, shows either the
 * beginner frame or the normal frame, sets the title text and shows the new-icon when there are
 * unread missions. Clicking the panel's own button loads the mission sub-scene, but only after
 * BindEntryPoint has stored the callback.
 */
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.Extends;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Penguin.View.Home
{
    public class MissionInfo : ViewBase
    {
        private EntryPoint entryPoint;

        [SerializeField]
        private LocalizedText text;
        /// <summary>初心者ミッション枠</summary>
        [SerializeField]
        private GameObject beginnerMissionFrame;
        /// <summary>通常ミッション枠</summary>
        [SerializeField]
        private GameObject missionFrame;
        [SerializeField]
        private GameObject newIcon;

        /// <summary>
        ///  ミッション画面を開くコールバック
        /// </summary>
        private Action onClickMission;

        public void BindEntryPoint(EntryPoint e)
        {
            entryPoint = e;

            // コールバックを登録
            onClickMission = () =>
            {
                entryPoint.LoadSubScene(new SubScene(SubSceneInfo.Mission));
            };
        }

        /// <summary>
        /// ミッション表示状態を更新
        /// </summary>
        public void Setup()
        {
            // 表示する状態のミッションがなければ除外
            Penguin.DM.Mission focusMission = MissionDM.GetFocusMission();
            if (focusMission == null)
            {
                // With no mission to focus, the whole panel is deactivated, and this method has no
                // path that turns it back on.
                this.gameObject.SetActive(false);
                return;
            }

            // 初心者ミッション未完了なら初心者パネルを出す
            this.beginnerMissionFrame.SetActive(!MissionDM.IsClearBeginnerMission());
            // 初心者ミッション全完了なら通常パネルを出す
            this.missionFrame.SetActive(MissionDM.IsClearBeginnerMission());

            text.text = focusMission.TitleText;
            newIcon.SetActive(MissionDM.GetUnreadMissionCount() != 0);
        }

        protected override void OnAwake()
        {
            this.GetComponent<SimpleButton>().AddEvent(InputEventType.OnClick, () =>
            {
                // Before BindEntryPoint runs, the callback is unset and a click does nothing.
                this.onClickMission.NullSafeInvoke();
            });
        }
    }
}
