/*
 * Runs a debug scene that prepares a live session. On awake it switches to full refresh rate,
 * binds the SoundManPrepare view, wraps the stored live settings in a mutable copy and stops
 * music. Start then loads the live list and sets up the view. CustomDebug draws immediate-mode
 * toggles for SoundManDM debug flags and sliders that edit per-difficulty note acceleration in the
 * copy. SaveSpeed writes the copy back to LiveSettingsDM, and OnLeaveScene pushes its four values
 * into SoundManDM.LiveSpeed before restoring half refresh rate.
 */
using System.Collections.Generic;
using Penguin.DM;
using Penguin.View;
using UnityEngine;
using Dbapi = Penguin.DM.Dbapi;
using LiveInfo = Penguin.DM.SoundManDM.LiveInfo;
using Mutable = Penguin.DM.Mutable;

namespace Penguin.LiveTool.SoundManPrepare
{
    public class EntryPoint : EntryPointBase
    {
        #region Fields

        [SerializeField]
        SoundManPrepare soundManPrepare;

        /// <summary>
        /// Null until Start assigns it from SoundManDM, which happens just before
        /// soundManPrepare.Setup runs.
        /// </summary>
        public IList<LiveInfo> LiveList;
        /// <summary>
        /// Created in OnAwake and needed by SaveSpeed, CustomDebug and OnLeaveScene. Slider edits
        /// stay here until SaveSpeed stores them or the scene is left.
        /// </summary>
        private Mutable.LiveSettings liveSettings;

        #endregion

        #region Public Methods

        public void SaveSpeed()
        {
            // Writes the current slider values back to LiveSettingsDM.
            LiveSettingsDM.UpdateLiveSettings(liveSettings);
        }

        #endregion

        #region Protected Methods

        protected override void OnAwake()
        {
            SystemUtility.UseFullRefreshRate();
            soundManPrepare.BindEntryPoint(this);
            // Edits go through this mutable wrapper and reach LiveSettingsDM only when SaveSpeed
            // is called.
            liveSettings = new Mutable.LiveSettings(LiveSettingsDM.GetLiveSettings());
            SingletonMonoBehaviour<Sound>.Instance.Stop(Dbapi.SoundCategory.Music, false);
        }

        protected override void OnEscapeSceneEvent()
        {
        }

        protected override void OnLeaveScene(string sceneName)
        {
            SystemUtility.UseHalfRefreshRate();
            // Copies the edited speeds into SoundManDM whether or not SaveSpeed was called, so the
            // next scene plays at the values shown on the sliders.
            SoundManDM.LiveSpeed[Dbapi.LiveDifficulty.Easy] = liveSettings.EasyNoteAcceleration;
            SoundManDM.LiveSpeed[Dbapi.LiveDifficulty.Normal] = liveSettings.NormalNoteAcceleration;
            SoundManDM.LiveSpeed[Dbapi.LiveDifficulty.Hard] = liveSettings.HardNoteAcceleration;
            // The Pro difficulty takes ProNoteAcceleration, which the debug UI labels "Expert".
            SoundManDM.LiveSpeed[Dbapi.LiveDifficulty.Pro] = liveSettings.ProNoteAcceleration;
            // Base is called last so LiveSpeed is already filled when the scene hands off.
            base.OnLeaveScene(sceneName);
        }

        #endregion

        #region Private Methods

        private void Start()
        {
            LiveList = SoundManDM.GetLiveInfoList();
            // Runs after LiveList is assigned so the view can read the list.
            soundManPrepare.Setup();
        }

        private void CustomDebug()
        {
            if (GUILayout.Button("ホーム画面へ戻る", GUI.skin.button, GUILayout.MinHeight(40)))
            {
                Penguin.View.Transition.LoadScene(SceneInfo.Home, null);
            }

            // Builds a copy of the skin's toggle style, so the larger font does not change the
            // shared skin.
            var customToggle = new GUIStyle(GUI.skin.toggle);
            customToggle.fontSize = 30;
            SoundManDM.IsInvincible = GUILayout.Toggle(SoundManDM.IsInvincible, "無敵モード", customToggle);
            SoundManDM.ShowTime = GUILayout.Toggle(SoundManDM.ShowTime, "現在の演奏時間を表示する", customToggle);
            SoundManDM.ShowTimeLag = GUILayout.Toggle(SoundManDM.ShowTimeLag, "タップ時にタイミングのズレ時間を表示する", customToggle);
            SoundManDM.ShowSeekBar = GUILayout.Toggle(SoundManDM.ShowSeekBar, "シークバーを表示する", customToggle);
            SoundManDM.ShowABLoop = GUILayout.Toggle(SoundManDM.ShowABLoop, "ABループを使用する", customToggle);
            SoundManDM.ShowLiveTension = GUILayout.Toggle(SoundManDM.ShowLiveTension, "演出テンションを操作する", customToggle);

            var min = LiveSettingsDM.NoteAccelerationMinRange;
            var max = LiveSettingsDM.NoteAccelerationMaxRange;

            GUILayout.Label(string.Format("Easy速度 : {0} / {1}", liveSettings.EasyNoteAcceleration, max));
            // HorizontalSlider returns a float and the cast truncates it (5.9 becomes 5), so the
            // stored speed is a whole number between min and max.
            liveSettings.EasyNoteAcceleration = (int)GUILayout.HorizontalSlider(liveSettings.EasyNoteAcceleration, min, max);

            GUILayout.Label(string.Format("Normal速度 : {0} / {1}", liveSettings.NormalNoteAcceleration, max));
            liveSettings.NormalNoteAcceleration = (int)GUILayout.HorizontalSlider(liveSettings.NormalNoteAcceleration, min, max);

            GUILayout.Label(string.Format("Hard速度 : {0} / {1}", liveSettings.HardNoteAcceleration, max));
            liveSettings.HardNoteAcceleration = (int)GUILayout.HorizontalSlider(liveSettings.HardNoteAcceleration, min, max);

            // Labelled "Expert" but edits the Pro value.
            GUILayout.Label(string.Format("Expert速度 : {0} / {1}", liveSettings.ProNoteAcceleration, max));
            liveSettings.ProNoteAcceleration = (int)GUILayout.HorizontalSlider(liveSettings.ProNoteAcceleration, min, max);
        }
        #endregion
    }
}
