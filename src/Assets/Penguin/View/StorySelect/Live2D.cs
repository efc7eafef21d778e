/*
 * Shows the story-select Live2D idol: a dedicated camera renders into a screen-sized
 * RenderTexture. LoadAsset loads the touch effect and the favorite-suit idol model together as one
 * combined async operation. Once the model arrives, SetupIdolModel parents it here and hooks its
 * touch and motion-end events. Touches play a voice motion and the touch effect, and each motion
 * end schedules one delayed idle motion. The view is shifted horizontally whenever the screen size
 * changes, and OnFinish ends any pending idle timer.
 */
using Jackpot;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Effect;
using Penguin.View.Live2D;
using System;
using System.Collections.Generic;
using UnityEngine;
using Scheduler = Jackpot.Scheduler;

namespace Penguin.View.StorySelect
{
	public class Live2D : ViewBase
	{
		// 親ビュー
		private EntryPoint entryPoint;

		[SerializeField, NullCheck]
		private Camera live2dCamera;

		public RenderTexture RenderTexture
		{
			get
			{
				// The texture is created lazily at the screen size of the first access, with no
				// depth buffer. Later screen size changes do not recreate it.
				if (this.renderTexture == null)
				{
					this.renderTexture = new RenderTexture(Screen.width, Screen.height, 0);
				}
				return this.renderTexture;
			}
		}

		private RenderTexture renderTexture;

		private IdolModel idolModel;

		/// <summary>
		/// Pending delayed idle motion. Starting a new one finishes the previous one first, so at
		/// most one is held here.
		/// </summary>
		private IScheduler idleMotionScheduler;

		private Live2DTouchEffect touchEffect;

		/// <summary>
		/// Last screen size seen by OnUpdate. Both values start at 0, so the first update with a
		/// real screen size always repositions the view.
		/// </summary>
		private int screenWidth;

		private int screenHeight;


		public void BindEntryPoint(EntryPoint e)
		{
			this.entryPoint = e;
		}

		public IAsyncOperation LoadAsset()
		{
			List<IAsyncOperation> asyncOperationList = new List<IAsyncOperation>();
			this.touchEffect = Live2DTouchEffect.Initialize(base.transform);
			asyncOperationList.Add(this.touchEffect.LoadAssets());
			asyncOperationList.Add(Live2DFactory.CreateIdolModel(StorySelectLive2DDM.GetFavoriteSuit(), new Action<IdolModel>(this.SetupIdolModel)));
			return new MixedAsyncOperation(asyncOperationList.ToArray());
		}

		public void ResetMotion()
		{
			SingletonMonoBehaviour<Sound>.Instance.Stop(Penguin.DM.Dbapi.SoundCategory.Vox, false);
			// The voice is stopped even before the model has loaded. Only the motion reset needs
			// the model.
			if (this.idolModel == null)
			{
				return;
			}
			this.idolModel.ResetMotion();
		}

		public void ResetStandingPosition()
		{
			if (this.idolModel == null)
			{
				return;
			}
			this.idolModel.ResetStandingPosition();
		}

		public void PlayLoginVoiceMotion()
		{
			this.idolModel.PlayAsync(StorySelectLive2DDM.GetLoginVoiceMotion());
		}

		protected override void OnAwake()
		{
			this.live2dCamera.targetTexture = this.RenderTexture;
		}

		protected override void OnUpdate()
		{
			if (this.screenWidth != Screen.width || this.screenHeight != Screen.height)
			{
				Vector3 position = base.transform.position;
				// x is minus half of the aspect ratio times 5. For example, 1920x1080 gives
				// -(1.778 * 5 * 0.5) = -4.44.
				position.x = -((float)Screen.width / (float)Screen.height * 5f * 0.5f);
				base.transform.position = position;
				this.screenWidth = Screen.width;
				this.screenHeight = Screen.height;
			}
		}

		protected override void OnFinish()
		{
			if (this.idleMotionScheduler != null)
			{
				this.idleMotionScheduler.Finish();
			}
			this.idleMotionScheduler = null;
		}

		private void SetupIdolModel(IdolModel idolModel)
		{
			this.idolModel = idolModel;
			idolModel.transform.SetParent(base.transform, false);
			idolModel.OnTouch += this.OnTouch;
			idolModel.OnMotionEnd += this.OnMotionEnd;
			idolModel.SetWaitingAsync(StorySelectLive2DDM.GetWaitingVoiceMotion(), null);
		}

		private void OnTouch(string[] names)
		{
			this.idolModel.PlayAsync(StorySelectLive2DDM.GetTouchVoiceMotion(names));
			if (this.idleMotionScheduler != null)
			{
				this.idleMotionScheduler.Finish();
			}
			this.touchEffect.Play(ScreenUtility.GetInputPosition(), false, this.idolModel.IdolId, false);
		}

		private void OnMotionEnd()
		{
			this.StartIdleMotionScheduler();
		}

		private void StartIdleMotionScheduler()
		{
			if (this.idleMotionScheduler != null)
			{
				this.idleMotionScheduler.Finish();
			}
			float idleMotionWaitTime = StorySelectLive2DDM.GetNextIdleMototionWaitTime();
			// The same wait time is passed to GetIdleVoiceMotion. The field is cleared after the
			// motion plays, so OnFinish and the next start find no pending timer.
			this.idleMotionScheduler = Scheduler.DelaySeconds(idleMotionWaitTime, new Action(delegate ()
			{
				this.idolModel.PlayAsync(StorySelectLive2DDM.GetIdleVoiceMotion(idleMotionWaitTime));
				this.idleMotionScheduler = null;
			}));
		}
	}
}
