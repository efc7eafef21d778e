/*
 * Builds the live event top screen. LoadDM fetches event data, LoadAssets loads the event
 * background and the score board's assets together, and OnLoad sets the header, hands the score
 * board the entry point and CheckEvent, and starts the event music. CheckEvent decides where a
 * start press leads: a closed event gets a dialog, an entered player goes straight to music
 * select, and other players pick a difficulty first.
 */
using System.Collections.Generic;
using Jackpot;
using Penguin.AsyncRunner;
using Penguin.DM;
using static Penguin.DM.LiveEventDM;
using Penguin.View.Common.Dialog;
using UnityEngine;

namespace Penguin.View.LiveEvent
{
	public class LiveEventTop : SubSceneBase
	{
		[SerializeField]
		ScoreBoard scoreBoard = null;

		private EntryPoint entryPoint = null;

		#region Public Method
		public void BindEntryPoint(EntryPoint e)
		{
			this.entryPoint = e;
		}
		#endregion

		#region OverrideMethod
		public override ICompleter LoadDM()
		{
			return new Completer((System.Action complete) => {
				Penguin.DM.LiveEventDM.FetchLiveEvent(() => {
					complete.Invoke();
					}, () => {
						Penguin.View.Common.Dialog.SystemMessageDialog.NeedUpdateAssetError();
					});
			});
		}

		public override IAsyncOperation LoadAssets()
		{
			List<IAsyncOperation> asyncList = new List<IAsyncOperation>();

			var eventInfo = GetLiveEventInfo();
			asyncList.Add(Penguin.Loader.AssetLoader.LoadAsync<Texture2D>(eventInfo.EventBackgroundPath, (asset) => { BackgroundImage = asset; }));
			asyncList.Add(this.scoreBoard.LoadAssets());

			// Both loads are returned as one combined operation, so the caller waits on the
			// background and the score board together.
			return new MixedAsyncOperation(asyncList.ToArray());
		}

		public override void OnLoad()
		{
			var eventInfo = GetLiveEventInfo();
			// ヘッダーの設定
			this.entryPoint.SetTitle(GetTitleString(), GetDetailString());

			this.entryPoint.SetActiveUserStatus(true);

			this.scoreBoard.Setup(this.entryPoint, CheckEvent);

			SoundCueInfo cueInfo = eventInfo.EventBgm;
			// The event music starts only if it is not already playing, so coming back to this
			// screen does not restart it.
			if (!Sound.Instance.IsPlaying(cueInfo))
			{
				Sound.Instance.Play(cueInfo);
			}

			InfoTriggerDM.PushInfoTrigger(SceneInfo.LiveEvent.ToString(), SubSceneInfo.LiveEventTop.ToString(), null);
		}
		#endregion

		private void CheckEvent()
		{
			// Checked first, so a closed event never reaches music select or the difficulty
			// dialog.
			if (!IsLiveEventOpen())
			{
				MessageDialog.Open(GetLiveEventExpiredTitle(), GetLiveEventExpiredMessage());
				return;
			}

			if (IsEventEntry())
			{
				// すでにイベントにエントリーしている
				this.entryPoint.LoadSubScene(new SubScene(SubSceneInfo.LiveEventMusicSelect, null), true);
			}
			else
			{
				// 難易度選択する
				LiveEventDifficultySelectDialogItem.Open(() => {
					this.entryPoint.LoadSubScene(new SubScene(SubSceneInfo.LiveEventMusicSelect, null), true);
				});
			}
		}
	}
}
