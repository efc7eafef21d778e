/*
 * Draws one node of the content board's flow: an asynchronously loaded icon and frame, the line to
 * the next node, a lock marker and a selection highlight. UpdateView stores the stage, index and
 * click callback, picks colours from the group's unlock status and starts loading the icon and
 * frame images. LoadSuccess then sizes the icon, button, lock marker and highlight from those
 * textures. OnAwake wires the button to report this cell's index and creates the unlock and
 * ability-up effect objects. PlayUnlockEffect and PlayAbilityUpEffect drive those effects as
 * coroutines, and the first chains into the second for each ability content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;

namespace Penguin.View.Card
{
	/// <summary>
	/// コンテンツボードのフロー用セル
	/// </summary>
	public class ContentBoardFlowCell : Penguin.View.Common.AsyncImage
	{
		/// <summary>
		/// アイコンの色
		/// </summary>
		private static readonly Color IconColor = new Color(90f / 255f, 204f / 255f, 204f / 255f);

		/// <summary>
		/// 未解放状態のアイコンの色
		/// </summary>
		private static readonly Color DisableIconColor = new Color(49f / 255f, 112f / 255f, 112f / 255f);

		/// <summary>
		/// 未解放状態の色
		/// </summary>
		private static readonly Color DisableWhite = new Color(178f / 255f, 178f / 255f, 178f / 255f);

		/// <summary>
		/// コンテンツ解放演出のアイコン移動時間
		/// </summary>
		private static readonly float IconMoveTime = 0.15f;

		/// <summary>
		/// セルをクリックした際のハンドラ
		/// </summary>
		[SerializeField]
		private Extends.SimpleButton button;

		/// <summary>
		/// 次が未解放である場合の線画像
		/// </summary>
		[SerializeField]
		private GameObject lockedLine;

		/// <summary>
		/// 次が解放可能・解放済みである場合の線画像
		/// </summary>
		[SerializeField]
		private GameObject unlockedLine;

		/// <summary>
		/// 選択されているか時のエフェクト
		/// </summary>
		[SerializeField]
		private GameObject selectedEffect;

		/// <summary>
		/// エフェクトをかける背景
		/// </summary>
		[SerializeField]
		private RawImage background;

		/// <summary>
		/// アイコン変化エフェクトの親コンテナ
		/// </summary>
		[SerializeField]
		private GameObject effectContainer;

		/// <summary>
		/// アイコン変化エフェクトPrefab
		/// </summary>
		[SerializeField]
		private GameObject contentsUnlockEffectPrefab;

		/// <summary>
		/// アビリティUPエフェクトPrefab
		/// </summary>
		[SerializeField]
		private GameObject abilityUpEffectPrefab;

		/// <summary>
		/// 解放演出でのロック表示
		/// </summary>
		[SerializeField]
		private GameObject lockImage;

		/// <summary>
		/// コンテンツのリスト上でのIndex
		/// </summary>
		private int index;

		/// <summary>
		/// クリック時のコールバック
		/// </summary>
		private Action<int> onClick;

		/// <summary>
		/// このコンテンツが未解放かどうか（ステップアップ条件未達成）
		/// </summary>
		private bool isLock;

		/// <summary>
		/// アイコン変化エフェクト
		/// </summary>
		private GameObject unlockEffect;

		/// <summary>
		/// アビリティUPエフェクト
		/// </summary>
		private GameObject abilityUpEffect;

		/// <summary>
		/// このセルが保持しているステージ番号
		/// </summary>
		public int Stage
		{
			get;
			private set;
		}

		/// <summary>
		/// 表示を更新します。
		/// </summary>
		/// <param name="stage">ステージ番号</param>
		/// <param name="index">配置番号</param>
		/// <param name="contentGroup">コンテンツ情報</param>
		/// <param name="isLastContent">このコンテンツが最後のコンテンツかどうか</param>
		/// <param name="onClick">クリック時の処理</param>
		public void UpdateView(int stage, int index, ContentBoardDM.ContentGroup contentGroup, bool isLastContent, Action<int> onClick)
		{
			Stage = stage;
			this.index = index;
			this.onClick = onClick;
			
			// At most one line shows at a time, and the last content shows neither. A node that is
			// not yet Unlocked draws its line in the locked style.
			lockedLine.SetActive(contentGroup.UnlockStatus != ContentBoardUnlockStatus.Unlocked && !isLastContent);
			unlockedLine.SetActive(contentGroup.UnlockStatus == ContentBoardUnlockStatus.Unlocked && !isLastContent);
			ShowSelectedEffect(false);
			// isLock is true only for Locked. A status that is neither Locked nor Unlocked still
			// shows the lock marker but keeps full colours.
			isLock = contentGroup.UnlockStatus == ContentBoardUnlockStatus.Locked;
			lockImage.SetActive(contentGroup.UnlockStatus != ContentBoardUnlockStatus.Unlocked);

			// 表示アセットの更新
			if (contentGroup.IsColorIcon)
			{
				// Colour icons use the teal tint and the others use white, each dimmed when the
				// content is locked.
				Color = isLock ? DisableIconColor : IconColor;
			}
			else
			{
				Color = isLock ? DisableWhite : Color.white;
			}
			Color backColor = isLock ? DisableWhite : Color.white;
			// The background starts fully transparent. LoadSuccess raises its alpha to 1 once the
			// frame texture is set, so the frame only appears after its texture is in place.
			backColor.a = 0;
			background.color = backColor;
			// The order matters: LoadSuccess reads texs[0] as the flow icon and texs[1] as the
			// frame.
			LoadImages(new string[] { contentGroup.FlowImage, contentGroup.FrameImage });
        }

		/// <summary>
		/// 選択中演出の表示を切り替えます。
		/// </summary>
		/// <param name="show">選択中かどうか</param>
		public void ShowSelectedEffect(bool show)
		{
			selectedEffect.SetActive(show);
		}

		/// <summary>
		/// コンテンツ解放演出再生
		/// </summary>
		/// <returns>コンテンツ解放演出の再生用IEnumerator</returns>
		/// <param name="contentGroup">解放したコンテンツ情報</param>
		/// <param name="callback">再生終了時コールバック</param>
		/// <param name="delayTime">解放演出までの待機時間</param>
		public IEnumerator PlayUnlockEffect(ContentBoardDM.ContentGroup contentGroup, Action callback, float delayTime)
		{
			// 演出用Canvasの(子要素限定の)ソートを有効にして、並び順を適切にする
			effectContainer.GetComponent<Canvas>().overrideSorting = true;

			// 演出待機
			yield return new WaitForSeconds(delayTime);

			// ロック画像を演出コンテナ位置まで直線移動
			float startTime = Time.timeSinceLevelLoad;
			// The lock marker moves linearly over IconMoveTime. For example, 0.075 s after the
			// start the progress is 0.5, halfway to the effect container.
			float endTime = startTime + IconMoveTime;
			Vector3 startPosition = lockImage.transform.localPosition;
			while (Time.timeSinceLevelLoad < endTime)
			{
				float progress = (Time.timeSinceLevelLoad - startTime) / IconMoveTime;
				// The target is read on every frame, so the marker follows the effect container if
				// the container moves.
				lockImage.transform.localPosition = Vector3.Lerp(startPosition, effectContainer.transform.localPosition, progress);
				yield return null;
			}

			// 演出再生
			Animator animator = unlockEffect.GetComponent<Animator>();
			// The unlock animation plays the on state at speed 1, and the lock marker is hidden as
			// it starts, so the effect replaces the lock.
			animator.Play("on");
			animator.speed = 1;
			lockImage.SetActive(false);
			Sound.Instance.Play(ContentBoardDM.UnlockEffectSoundCueInfo);

			// 時刻待機
			yield return new WaitForSeconds(1f);

			// 背景画像とアイコンの有効化
			Color = Color.white;
			// The new Color is copied to the underlying image explicitly. The background also
			// becomes opaque white, which lifts the locked dimming.
			image.color = Color;
			background.color = Color.white;

			// アニメーション完了まで待つ
			while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
			{
				yield return null;
			}

			// コンテンツにアビリティアップが含まれていたら再生する
			foreach (ContentBoardDM.ContentBase content in contentGroup.Contents)
			{
				// Each AbilityContent in the group plays its ability-up sequence in turn. This
				// starts only after the unlock animation's normalizedTime has reached 1.
				ContentBoardDM.AbilityContent abilityContent = content as ContentBoardDM.AbilityContent;
				if (abilityContent != null)
				{
					// Yielding the nested IEnumerator runs it to completion inside the Unity
					// coroutine before the next content is checked.
					yield return PlayAbilityUpEffect(abilityContent);
				}
			}

			// The callback fires only after every ability sequence has finished.
			callback.NullSafeInvoke();
		}

		/// <summary>
		/// アビリティUP演出再生
		/// </summary>
		/// <returns>アビリティUP演出の再生用IEnumerator</returns>
		/// <param name="abilityContent">解放したコンテンツ情報</param>
		public IEnumerator PlayAbilityUpEffect(ContentBoardDM.AbilityContent abilityContent)
		{
			Animator animator = abilityUpEffect.GetComponent<Animator>();
			animator.speed = 1;

			// コンテンツの効果トリガ発動分繰り返してアビリティupアニメーションを再生する
			foreach (string trigger in abilityContent.AbilityEffectTriggers)
			{
				Sound.Instance.Play(ContentBoardDM.AbilityUpEffectSoundCueInfo);
				// Each trigger plays one ability-up step together with its sound. The single-frame
				// yield lets the Animator enter the new state before its progress is read.
				animator.SetTrigger(trigger);
				yield return null;
				// The next trigger waits only until this step is half done, so steps overlap. The
				// loop below waits for the last step to reach its end.
				while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.5f)
				{
					yield return null;
				}
			}

			// アニメーション完了まで待つ
			while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
			{
				yield return null;
			}
		}

		/// <summary>
		/// 渡された配列中のパスのアセットをロードします。
		/// </summary>
		/// <param name="imageAssetPaths">ロードするアセットへのパス配列</param>
		/// <param name="success">成功時のコールバック</param>
		/// <param name="cancel">処理がキャンセルされたときのコールバック (後続のロードが残っていて、ChangesPolicyがfalseの場合に呼ばれる)</param>
		/// <param name="changesPolicy">Return true if you want to change existing task before previous task completed, otherwise, confirm previous task if it has been loaded.</param>
		public override void LoadImages(string[] imageAssetPaths, Action success = null, Action cancel = null, Func<bool> changesPolicy = null)
		{
			// Forwards to the base loader with the same arguments.
			base.LoadImages(imageAssetPaths, success, cancel, changesPolicy);
		}

		/// <summary>
		/// Awake時の処理を記述
		/// </summary>
		protected override void OnAwake()
		{
			// タップ時の処理を登録
			button.AddEvent(Jigbox.Components.InputEventType.OnClick, () =>
			{
				// index is read at click time, so the callback reports the latest value given to
				// UpdateView.
				onClick.NullSafeInvoke(index);
			});
			// Both effects are parented under the effect container with their local layout kept.
			// PlayUnlockEffect enables that container's canvas override sorting when it plays.
			unlockEffect = Instantiate(contentsUnlockEffectPrefab, effectContainer.transform, false);
			abilityUpEffect = Instantiate(abilityUpEffectPrefab, effectContainer.transform, false);
		}

		/// <summary>
		/// ロードの成功後に呼ばれます。この中でAPIリクエストを投げてもよいです。
		/// </summary>
		/// <param name="success">通常のデータロード成功時に渡されたコールバックです。</param>
		/// <param name="texs">ロードした画像の配列</param>
		protected override void LoadSuccess(Action success, Texture2D[] texs)
		{
			base.LoadSuccess(success, texs);
			// texs[1] is the frame and texs[0] is the flow icon, matching the path order in
			// UpdateView.
			background.texture = texs[1];
			Color backColor = background.color;
			backColor.a = 1;
			background.color = backColor;
			image.rectTransform.sizeDelta = new Vector2(texs[0].width, texs[0].height);
			RectTransform buttonRect = button.transform as RectTransform;
			buttonRect.sizeDelta = new Vector2(texs[1].width, texs[1].height);
			// The lock marker sits 10 units in from the bottom-right of the button. For a 140 by
			// 100 frame, that is (60, -40) from the button's local origin.
			lockImage.transform.localPosition = new Vector3(buttonRect.sizeDelta.x / 2 - 10, -buttonRect.sizeDelta.y / 2 + 10);
			// 選択中エフェクトの大きさを画像横幅に合わせる
			selectedEffect.transform.localScale = Vector3.one * (texs[1].width / 70f);
		}
	}
}
