/*
 * Shows a full-screen reward popup for a RewardEffectInfo. Optional main, aura and UI effects and
 * a reward icon sprite load asynchronously. On open, the icon is put into the UI effect and a
 * message frame grows in vertically before the tap-to-close button appears. Open and SuspendOrOpen
 * differ only in which Base method they call; both pack the info and close callback into a Memory
 * that OnCreate reads back. OnFinish destroys the effect instances and the tap animator, since
 * main and aura effects are parented to the ForefrontCanvas.
 */
using Jigbox;
using Jigbox.Components;
using Jigbox.Tween;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.DM.Dbapi;
using static Penguin.DM.RewardEffectDM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Canvas;
using Jackpot;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Common.Dialog
{
	public class RewardDialog : Base
	{
		/// <summary>
		/// Memory keys shared by both static openers and OnCreate.
		/// </summary>
		private static readonly string InfoParameterKey = "InfoParameter";
		private static readonly string CloseCallbackKey = "CloseCallback";
		private static readonly string DefaultAnimationTrigger = "white";
		/// <summary>
		/// Child path searched inside the UI effect for the Image that gets the reward sprite. If
		/// it is absent, the sprite is not shown.
		/// </summary>
		private static readonly string RewardIconHierarchyPath = "root/motion/item";

		[SerializeField]
		private Transform uiEffectContainer;
		[SerializeField]
		private SimpleButton tapScreenButton;
		[SerializeField]
		private GameObject tapScreenAnimatorObj;
		[SerializeField]
		private Transform tapScreenAnimatorRoot;
		[SerializeField]
		private Transform messageFrame;
		[SerializeField]
		private TextView message;

		private GameObject mainEffect;
		private GameObject uiEffect;
		private GameObject auraEffect;
		private Sprite rewardSprite;

		private RewardEffectInfo rewardInfo;
		private System.Action closeCallback;
		private Animator tapScreenAnimator;
		/// <summary>
		/// Initialized at construction so that StartAnimation can call Kill on its first run.
		/// </summary>
		private TweenSingle messageTween = new TweenSingle();

		public static void Open(RewardEffectInfo info, System.Action onClose = null)
		{
			var prefab = AssetLoader.Load<GameObject>(AssetPath.RewardDialogPath);
			IMemory memory = new Memory();
			memory.Set<RewardEffectInfo>(InfoParameterKey, info);
			memory.Set<System.Action>(CloseCallbackKey, onClose);
			Open(prefab, memory);
		}
		
		public static void SuspendOrOpen(RewardEffectInfo info, System.Action onClose = null)
		{
			var prefab = AssetLoader.Load<GameObject>(AssetPath.RewardDialogPath);
			IMemory memory = new Memory();
			memory.Set<RewardEffectInfo>(InfoParameterKey, info);
			memory.Set<System.Action>(CloseCallbackKey, onClose);
			SuspendOrOpen(prefab, memory);
		}
		
		protected sealed override void OnCreate()
		{
			rewardInfo = Request.Parameters.Get<RewardEffectInfo>(InfoParameterKey);
			closeCallback = Request.Parameters.Get<System.Action>(CloseCallbackKey);
			
			// init rect
			var _rectTransform = this.GetComponent<RectTransform>();
			_rectTransform.anchorMin = Vector2.zero;
			_rectTransform.anchorMax = Vector2.one;
			_rectTransform.pivot = Vector2.one * 0.5f;
			_rectTransform.sizeDelta = Vector2.zero;

			// The frame is anchored to the bottom edge, stretched horizontally, and given a Y
			// scale of 0, so it stays invisible until the tween grows it.
			var _messageFrameTransform = messageFrame.transform as RectTransform;
			_messageFrameTransform.pivot = new Vector2(0.5f, 0.5f);
			_messageFrameTransform.anchorMin = new Vector2(0f, 0f);
			_messageFrameTransform.anchorMax = new Vector2(1f, 0f);
			messageFrame.localScale = new Vector3(1f, 0f, 1f);

			// tapScreenButton
			tapScreenButton.gameObject.SetActive(false);
			// The button stays hidden until the message tween completes, so the popup cannot be
			// closed mid-animation.
			tapScreenButton.AddEvent(InputEventType.OnClick, Close);
			tapScreenAnimator = ((GameObject)Instantiate(tapScreenAnimatorObj, tapScreenAnimatorRoot)).GetComponent<Animator>();
		}
		protected sealed override IAsyncOperation LoadAssets()
		{
			var operations = new System.Collections.Generic.List<IAsyncOperation>();

			if (!String.IsNullOrEmpty(rewardInfo.MainEffectAssetPath))
			{
				operations.Add(AssetLoader.LoadAsync<Animator>(rewardInfo.MainEffectAssetPath,
				(prefab) =>
				{
					var _mainEffect = (Animator)Instantiate(prefab, SingletonMonoBehaviour<ForefrontCanvas>.Instance.transform);
					this.mainEffect = _mainEffect.gameObject;
					this.mainEffect.transform.localPosition = new Vector3(0f, 0f, 4f);
					this.mainEffect.transform.SetAsFirstSibling();
					_mainEffect.SetTrigger(DefaultAnimationTrigger);
				}));
			}
			if (!String.IsNullOrEmpty(rewardInfo.AuraEffectAssetPath))
			{
				operations.Add(AssetLoader.LoadAsync<GameObject>(rewardInfo.AuraEffectAssetPath,
				(prefab) =>
				{
					this.auraEffect = (GameObject)Instantiate(prefab, SingletonMonoBehaviour<ForefrontCanvas>.Instance.transform);
					// Unlike the info-trigger dialog, these effects use fixed offsets: aura at y
					// 1.6 and z 4, UI effect 100 units up.
					this.auraEffect.transform.localPosition = new Vector3(0f, 1.6f, 4f);
					this.auraEffect.transform.SetAsFirstSibling();
				}));
			}
			if (!String.IsNullOrEmpty(rewardInfo.UIEffectAssetPath))
			{
				operations.Add(AssetLoader.LoadAsync<GameObject>(rewardInfo.UIEffectAssetPath,
				(prefab) =>
				{
					this.uiEffect = (GameObject)Instantiate(prefab, uiEffectContainer);
					this.uiEffect.transform.localPosition = new Vector3(0f, 100f, 0f);
					this.uiEffect.transform.SetAsFirstSibling();
				}));
			}
			// The icon load has no path check, unlike the effects. The loaded sprite is applied
			// later by SetupEffect.
			operations.Add(AssetLoader.LoadAsync<Sprite>(rewardInfo.RewardIconAssetPath,
			(sprite) =>
			{
				this.rewardSprite = sprite;
			}));
			return operations.Count == 0 ? null : new MixedAsyncOperation(operations.ToArray());
		}
		protected sealed override void OnOpen()
		{
			var layer = LayerMask.NameToLayer("UI");
			
			if (mainEffect != null)
			{
				mainEffect.SetLayerRecursively(layer);
			}
			if (uiEffect != null)
			{
				uiEffect.SetLayerRecursively(layer);
			}
			if (auraEffect != null)
			{
				auraEffect.SetLayerRecursively(layer);
			}

			// SetupEffect needs the sprite and UI effect produced by LoadAssets.
			SetupEffect();
			StartAnimation();

			Scheduler.DelayFrame(() =>
			{
				Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonGetContent));
			});
		}
		protected sealed override void OnClose()
		{
			closeCallback.NullSafeInvoke();
		}
		protected sealed override void OnFinish()
		{
			if (mainEffect != null)
			{
				Destroy(mainEffect);
			}
			if (auraEffect != null)
			{
				Destroy(auraEffect);
			}
			if (uiEffect != null)
			{
				Destroy(uiEffect);
			}
			if (tapScreenAnimator != null)
			{
				Destroy(tapScreenAnimator.gameObject);
			}
		}

		private void SetupEffect()
		{
			message.Text = rewardInfo.Message;
			if (uiEffect != null)
			{
				var icon = uiEffect.transform.Find(RewardIconHierarchyPath);
				if (icon != null)
				{
					icon.GetComponent<Image>().sprite = rewardSprite;
				}
			}
		}
		private void StartAnimation()
		{
			// Any running tween is killed before a new one is built, so repeated calls never drive
			// the frame twice. The value runs from 0 to 1 over 0.2 seconds after a 0.1 second
			// delay.
			messageTween.Kill();
			messageTween = new TweenSingle();
			messageTween.Begin = 0f;
			messageTween.Final = 1f;
			messageTween.Duration = 0.2f;
			messageTween.Delay = 0.1f;
			messageTween.OnEndDelay((t) =>
			{
				// もう一回やる必要あり
				var _messageFrameTransform = messageFrame.transform as RectTransform;
				// With a centered pivot and a bottom anchor, y equals half the height plus 128,
				// which puts the frame's bottom edge 128 units up. For a height of 200, y is 228.
				_messageFrameTransform.anchoredPosition = new Vector2(0f, _messageFrameTransform.sizeDelta.y / 2f + 128f);
				Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonGetContentShowMessage));
			});
			messageTween.OnUpdate((t) => { messageFrame.localScale = new Vector3(1f, t.Value, 1f); });
			messageTween.OnComplete((t) =>
			{
				// The scale is set to exactly 1 at the end, then the tap button and its animator
				// are enabled.
				messageFrame.localScale = Vector3.one;
				tapScreenButton.gameObject.SetActive(true);
				tapScreenAnimator.SetTrigger("nonframed");
			});
			messageTween.Start();
		}
	}
}
