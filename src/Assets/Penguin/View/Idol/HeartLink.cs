/*
 * Shows the heart-link screen for the idol held by the bound entry point. LoadDM fetches that
 * idol's heart-link list, LoadAssets loads the background and, when needed, a Live2D model, and
 * OnLoad pairs the list with the cells under cellContainer by index. BindEntryPoint must run
 * before any of these, and LoadDM must finish before OnLoad reads the list. After setup, a
 * coroutine runs the tutorials, then either animates cells whose rank changed or plays a login
 * voice motion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Penguin.View.Common;
using DM = Penguin.DM;
using Penguin.AsyncRunner;
using Penguin.View.Common.Dialog;
using Jackpot;
using UnityEngine;

namespace Penguin.View.Idol
{
	public class HeartLink : SubSceneBase
	{
		/// <summary>
		/// Seconds to wait, with loading guarded, before the first rank-up animation starts.
		/// </summary>
		const float HeartLinkEffectStartDelay = 1.0f;
		/// <summary>
		/// Seconds of waiting per rank gained; UpdateHeartIcon multiplies this by the rank
		/// difference.
		/// </summary>
		const float HeartLinkEffectDuration = 1.0f;

		EntryPoint entryPoint;

		[SerializeField]
		GameObject cellContainer;

		/// <summary>
		/// Filled by LoadDM; entry i is shown by cells[i] in OnLoad.
		/// </summary>
		List<DM.IdolFriendshipDM.HeartLink> heartLinkList;

		HeartLinkCell[] cells;

		public override string TransitionAssetPath { get { return AssetPath.ClearFadeTransitionPath; } }

		public void BindEntryPoint(EntryPoint e)
		{
			entryPoint = e;
		}

		public override ICompleter LoadDM()
		{
			return new Completer(
				(complete) =>
				{
					DM.IdolFriendshipDM.FetchHeartLink(entryPoint.CurrentIdol.IdolId, (h) =>
					{
						heartLinkList = h;
						complete.Invoke();
					});
				});
		}

		public override IAsyncOperation LoadAssets()
		{
			List<IAsyncOperation> ops = new List<IAsyncOperation>();

			var theme = DM.IdolTopDM.GetBackgroundImageAssetTheme(entryPoint.CurrentIdol.IdolId);
			ops.Add(entryPoint.GetBGController().LoadBackground(theme, entryPoint.ChangeBackgroundImage));

			// The Live2D asset is loaded only when the selected card differs from the loaded one,
			// and a null result is left out of the combined operation.
			if (entryPoint.CurrentIdol.SelectedCardId != entryPoint.Live2D.CurrentCardId)
			{
				var live2DAsset = entryPoint.Live2D.LoadAsset(entryPoint.CurrentIdol.SelectedCardId);
				if (live2DAsset != null)
				{
					ops.Add(live2DAsset);
				}
			}
			return new MixedAsyncOperation(ops.ToArray());
		}

		public override void Setup(object param)
		{
			if (param == null)
			{
				return;
			}
			var idol = param as DM.Idol;
			// Any param that is not a DM.Idol leaves the current idol unchanged.
			if (param is DM.Idol == false)
			{
				return;
			}
			entryPoint.UpdateCurrentIdol(idol);
		}

		public override void OnLoad()
		{
			entryPoint.SetSceneTitle(DM.LocaleDM.GetText("idol", "ui_View_Idol_HeartLink_1"), DM.LocaleDM.GetText("idol", "ui_View_Idol_HeartLink_2"));
			cells = cellContainer.GetComponentsInChildren<HeartLinkCell>();
			// When the cell and list counts differ, no cell is set up and CheckRunner never
			// starts.
			if (cells.Length != heartLinkList.Count)
			{
				return;
			}
			for (int i = 0; i < cells.Length; i++)
			{
				var item = cells[i].GetComponent<HeartLinkCell>();
				item.Setup(heartLinkList[i]);
			}
			Runner.Run(CheckRunner());
		}

		/// <summary>
		/// ハートリンクが増えてるかどうかチェックして動かす
		/// </summary>
		/// <returns></returns>
		private IEnumerator<ICompleter> CheckRunner()
		{
			// まずはチュートリアルを進行
			yield return entryPoint.OpenTutorialDialogs(SubSceneInfo.HeartLink);

			// ハートリンクが増えたかどうか
			if (DM.IdolFriendshipDM.HasRankChangeIdol(heartLinkList))
			{
				// The guarded loading stays shown until all changed cells have finished animating.
				Loading.Show(Loading.LoadingType.Guarded);
				yield return new Completer(
					(complete) =>
					{
						Scheduler.DelaySeconds(HeartLinkEffectStartDelay, complete);
					});
				foreach (var cell in cells)
				{
					if (cell == null){ continue; }
					if (cell.HeartLink.IsChangedRank)
					{
						// Each changed cell is awaited in turn, so the animations play one after
						// another.
						yield return UpdateHeartIcon(cell);
					}
				}
				Loading.Hide(Loading.LoadingType.Guarded);
				DM.InfoTriggerDM.PushInfoTrigger(SubSceneInfo.HeartLink.SceneName, SubSceneInfo.HeartLink.SubSceneName);
			}
			else
			{
				// ログインリンクおまけボイスを鳴らす
				if (!entryPoint.Live2D.IsPlayingAnyMotion)
				{
					entryPoint.Live2D.PlayAsync(DM.IdolFriendshipDM.GetLoginVoiceMotion());
				}
			}
		}

		/// <summary>
		/// ハートリンクの各アイコン変更と演出
		/// </summary>
		/// <param name="cell">Cell.</param>
		private ICompleter UpdateHeartIcon(HeartLinkCell cell)
		{
			return new Completer((complete) =>
				{
					cell.PlayAnimation();
					// Example: BeforeRank 2 and Rank 5 wait 1.0 × 3 = 3 seconds before completing.
					float delay = HeartLinkEffectDuration * (cell.HeartLink.Rank - cell.HeartLink.BeforeRank);
					Scheduler.DelaySeconds(delay, complete);
				});
		}
	}
}
