/*
 * Counts how long the device stays in one of the accepted orientations while the sub-scene is
 * active, and fires the callback once that has lasted four seconds. After OnStart, OnUpdate must
 * be called every frame. It adds Time.deltaTime each frame, and any failed condition (an
 * unaccepted orientation, an open dialog, a scene transition, or an inactive sub-scene) sets the
 * count back to zero. The idol voice and motion start methods set flags that pause counting
 * without clearing it, and the end methods clear the flag and reset the count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Penguin.View.Home {
    public class DisplayOrientationObserver {
        /// <summary>
        /// Seconds an accepted orientation must be held before the callback fires.
        /// </summary>
        private static readonly float MoveTouchModeTime = 4f;

        private readonly SubSceneBase subScene;
        private readonly System.Action onDisplayOrientation;
        private readonly List<DeviceOrientation> checkOrientation;

        private bool isIdolVoice;
        private bool isIdolMotion;
        private float time;

        public DisplayOrientationObserver(SubSceneBase subScene, System.Action onDisplayOrientation, List<DeviceOrientation> checkOrientation) {
            this.subScene = subScene;
            this.onDisplayOrientation = onDisplayOrientation;
            this.checkOrientation = checkOrientation;
        }

        public void OnStart() {
            this.isIdolMotion = false;
            this.isIdolVoice = false;
            this.time = 0f;
        }

        public void OnUpdate() {
            if (!this.subScene || !this.subScene.isActiveAndEnabled) {
                this.time = 0f;
                return;
            }

            // While a voice or motion is flagged, the accumulated time is kept rather than reset.
            if (this.isIdolMotion || this.isIdolVoice) {
                return;
            }

            if (!this.checkOrientation.Contains(Input.deviceOrientation) ||
                 Penguin.View.Common.Dialog.Base.ExistAnyDialog() ||
                 Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition) {
                
                this.time = 0f;
                return;
            }

            this.time += Time.deltaTime;

            if (this.time < MoveTouchModeTime) {
                return;
            }

            // The count is cleared before invoking, so a continued hold fires again only after
            // another four seconds; at 60 frames per second that is about 240 qualifying frames
            // each time.
            this.time = 0f;
            this.onDisplayOrientation.NullSafeInvoke();
        }

        public void OnIdolVoiceStart() {
            if (!this.subScene || !this.subScene.isActiveAndEnabled) {
                return;
            }

            this.isIdolVoice = true;
        }

        public void OnIdolVoiceEnd() {
            if (!this.subScene || !this.subScene.isActiveAndEnabled) {
                return;
            }

            this.isIdolVoice = false;
            // The voice flag has just been cleared, so the count restarts and a full interval is
            // needed after the voice ends.
            this.ResetTime();
        }

        public void OnIdolMotionStart() {
            if (!this.subScene || !this.subScene.isActiveAndEnabled) {
                return;
            }

            this.isIdolMotion = true;
        }

        public void OnIdolMotionEnd() {
            if (!this.subScene || !this.subScene.isActiveAndEnabled) {
                return;
            }

            this.isIdolMotion = false;
            this.ResetTime();
        }

        private void ResetTime() {
            if (this.isIdolVoice || this.isIdolVoice) {
                return;
            }

            this.time = 0f;
        }
    }
}
