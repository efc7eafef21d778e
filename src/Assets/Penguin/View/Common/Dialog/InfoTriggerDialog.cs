/*
 * Shows a full-screen dialog that hosts an item prefab chosen by the caller, plus optional main,
 * aura and UI effects described by an info-trigger record. The static openers pack the item path,
 * the item component type, the item parameters and two callbacks into a Memory and pass it to
 * Base.SuspendOrOpen. OnCreate reads them back from Request.Parameters, instantiates the item and
 * hands it the parameters. LoadAssets starts async loads for each effect path that is set, plus
 * the item's own loads. OnOpen moves the loaded effects to the UI layer and runs the item
 * animation. OnFinish destroys the effects, since main and aura effects are parented to the
 * ForefrontCanvas rather than to this dialog.
 */
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.AsyncRunner;
using Penguin.DM.Dbapi;
using static Penguin.DM.InfoTriggerDM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Canvas;
using Jackpot;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.Common.Dialog
{
	public class InfoTriggerDialog : Base
	{
		//==============================================
		// public fields/properties
		//==============================================

		public Action OpenCallback { get; set; }
		/// <summary>
		/// Both callbacks are overwritten in OnCreate with the values passed to Open, which may be
		/// null. They are invoked through NullSafeInvoke.
		/// </summary>
		public Action CloseCallback { get; set; }

		//==============================================
		// private/protected fields/properties
		//==============================================
		protected InfoTriggerDialogItemBase itemBase;

		/// <summary>
		/// Parent of the instantiated item prefab. SetParent with worldPositionStays false keeps
		/// the prefab's local layout.
		/// </summary>
		[SerializeField]
		private Transform itemContainer;
		[SerializeField]
		private Transform uiEffectContainer;

		/// <summary>
		/// Holds the tap-screen button. It is hidden in OnCreate and shown after the item animation
		/// only if the item enables it.
		/// </summary>
		[SerializeField]
		private GameObject buttonPattern1;
		[SerializeField]
		private SimpleButton tapScreenButton;
		[SerializeField]
		private GameObject tapScreenAnimatorObj;
		[SerializeField]
		private Transform tapScreenAnimatorRoot;

		/// <summary>
		/// Holds the close and transition buttons. Like pattern 1, it is hidden until
		/// StartAnimation has waited for the item animation.
		/// </summary>
		[SerializeField]
		private GameObject buttonPattern2;
		[SerializeField]
		private SimpleButton closeButton;
		[SerializeField]
		private SimpleButton transitionButton;
		[SerializeField]
		private LocalizedText transitionText;

		/// <summary>
		/// Memory keys written by the static openers and read back in OnCreate. The two sides must
		/// use the same keys.
		/// </summary>
		private static readonly string DialogItemPathKey = "DialogItem";
		private static readonly string DialogItemTypeKey = "DialogItemType";
		private static readonly string DialogParameterKey = "DialogParameter";
		private static readonly string OpenCallbackKey = "OpenCallback";
		private static readonly string CloseCallbackKey = "CloseCallback";
		/// <summary>
		/// Main-effect trigger used when the info is none of the four types that PlayMainEffect
		/// checks.
		/// </summary>
		private static readonly string DefaultAnimationTrigger = "white";

		/// <summary>
		/// Before OnCreate sets itemBase it is null, and "null is T" is false, so blur is on. It is
		/// off only for a UserBirthdayDialogItem.
		/// </summary>
		protected override bool BackgroundBlur
		{
			get
			{
				return !(itemBase is View.InfoTrigger.UserBirthdayDialogItem);
			}
		}
		protected override bool BackgroundGrayout
		{
			get
			{
				return !(itemBase is View.InfoTrigger.UserBirthdayDialogItem);
			}
		}

		/// <summary>
		/// Read from the item parameters under InfoParamKey. LoadAssets dereferences it without a
		/// null check.
		/// </summary>
		private DM.InfoTriggerDM.IInfoTrigger info;
		private Animator tapScreenAnimator;


		//==============================================
		// public methods
		//==============================================
		public static void CommonOpen<T>(IMemory dialogParameter, Action onOpen, Action onClose)
			where T : InfoTriggerDialogItemBase
		{
			// IsAssignableFrom lets any subclass of either shared base pick that base's prefab
			// path. Any other T throws before any asset is loaded.
			if (typeof(InfoTriggerCommonDialogItemBase).IsAssignableFrom(typeof(T)))
			{
				Open<T>(AssetPath.InfoTriggerCommonDialogItemPath, dialogParameter, onOpen, onClose);
			}
			else if (typeof(InfoTriggerCommonLive2DDialogItemBase).IsAssignableFrom(typeof(T)))
			{
				Open<T>(AssetPath.InfoTriggerCommonLive2DDialogItemPath, dialogParameter, onOpen, onClose);
			}
			else
			{
				throw new UnityException("Not supported common type for info trigger.");
			}
		}

		public static void Open<T>(string dialogItemPath, IMemory dialogParameter, Action onOpen, Action onClose)
			where T : InfoTriggerDialogItemBase
		{
			// The dialog shell prefab loads synchronously. The item prefab is loaded later, in
			// OnCreate, from the path stored here.
			var prefab = AssetLoader.Load<GameObject>(AssetPath.InfoTriggerDialogPath);
			IMemory memory = new Memory();
			memory.Set<string>(DialogItemPathKey, dialogItemPath);
			memory.Set<Type>(DialogItemTypeKey, typeof(T));
			memory.Set<IMemory>(DialogParameterKey, dialogParameter);
			memory.Set<Action>(OpenCallbackKey, onOpen);
			memory.Set<Action>(CloseCallbackKey, onClose);
			Base.SuspendOrOpen(prefab, memory);
		}
		//==============================================
		// protected/private methods
		//==============================================
		protected sealed override void OnCreate()
		{
			////////////////////////
			// create dialog item
			////////////////////////
			
			// load dialog item
			var itemPath = Request.Parameters.Get<string>(DialogItemPathKey);
			var itemAsset = AssetLoader.Load<GameObject>(itemPath);
			var templateItem = (GameObject)Instantiate(itemAsset);
			templateItem.transform.SetParent(itemContainer, false);
			
			// cast root object to script
			var type = Request.Parameters.Get<Type>(DialogItemTypeKey);
			// If the item prefab lacks the requested component, it is added. The
			// GetComponent<InfoTriggerDialogItemBase> call below then finds the first item
			// component on the object.
			var script = templateItem.GetComponent(type);
			if (script == null)
			{
				templateItem.AddComponent(type);
			}

			// setup root data
			var dialogParameter = Request.Parameters.Get<IMemory>(DialogParameterKey);
			info = dialogParameter.Get<DM.InfoTriggerDM.IInfoTrigger>(InfoTriggerDialogItemBase.InfoParamKey);
			OpenCallback = Request.Parameters.Get<Action>(OpenCallbackKey);
			CloseCallback = Request.Parameters.Get<Action>(CloseCallbackKey);

			// The item receives its dialog reference and parameters before its own OnCreate runs.
			itemBase = templateItem.GetComponent<InfoTriggerDialogItemBase>();
			itemBase.SetDialogBase(this);
			itemBase.Setup(dialogParameter);
			itemBase.OnCreate();

			name = string.IsNullOrEmpty(itemBase.DialogName) ? name : itemBase.DialogName;

			// フルスクリーンにしたい
			var dialogBaseRecttransform = this.GetComponent<RectTransform>();
			// Anchors from 0 to 1 with a zero sizeDelta make the rect exactly match its parent.
			// The item rect below is stretched the same way.
			dialogBaseRecttransform.anchorMin = Vector2.zero;
			dialogBaseRecttransform.anchorMax = Vector2.one;
			dialogBaseRecttransform.pivot = Vector2.one * 0.5f;
			dialogBaseRecttransform.sizeDelta = Vector2.zero;

			var itemRecttransform = itemBase.GetComponent<RectTransform>();
			itemRecttransform.anchorMin = Vector2.zero;
			itemRecttransform.anchorMax = Vector2.one;
			itemRecttransform.pivot = Vector2.one * 0.5f;
			itemRecttransform.sizeDelta = Vector2.zero;

			////////////////////////
			// setup buttons
			////////////////////////
			buttonPattern1.SetActive(false);
			// Both button groups start hidden so nothing can be tapped while the item animation
			// plays.
			buttonPattern2.SetActive(false);

			transitionText.text = itemBase.TransitionText;
			// Tapping the screen and the close button both close the dialog. The transition button
			// defers to the item.
			tapScreenButton.AddEvent(InputEventType.OnClick, Close);
			closeButton.AddEvent(InputEventType.OnClick, Close);
			transitionButton.AddEvent(InputEventType.OnClick, () => itemBase.OnTransitionClick());

			// The tap-screen animator instance is separate from the prefab field and is destroyed
			// in OnFinish.
			tapScreenAnimator = ((GameObject)Instantiate(tapScreenAnimatorObj, tapScreenAnimatorRoot)).GetComponent<Animator>();
		}
		protected sealed override IAsyncOperation LoadAssets()
		{
			var operations = new List<IAsyncOperation>();

			// Each effect loads only when its path is non-empty. Otherwise the matching itemBase
			// effect field stays null, and OnOpen and OnFinish skip it.
			if (!String.IsNullOrEmpty(info.MainEffectAssetPath))
			{
				operations.Add(AssetLoader.LoadAsync<Animator>(info.MainEffectAssetPath,
				(prefab) =>
				{
					// cast Camera to component
					var _camera = SingletonMonoBehaviour<ForefrontCanvas>.Instance.Camera.GetComponent<Camera>();

					// introduce effect
					var _mainEffect = (Animator)Instantiate(prefab, SingletonMonoBehaviour<ForefrontCanvas>.Instance.transform);
					itemBase.MainEffect = _mainEffect.gameObject;
					// Placed at z 4 and made the first child of the ForefrontCanvas, scaled by
					// what GetScreenAspectScale returns for the forefront camera.
					itemBase.MainEffect.transform.localPosition = new Vector3(0f, 0f, 4f);
					itemBase.MainEffect.transform.localScale = ViewUtility.GetScreenAspectScale(_camera, Vector3.one, 1.7777778f);
					itemBase.MainEffect.transform.SetAsFirstSibling();
					PlayMainEffect(_mainEffect, info);
				}));
			}

			if (!String.IsNullOrEmpty(info.AuraEffectAssetPath))
			{
				operations.Add(AssetLoader.LoadAsync<GameObject>(info.AuraEffectAssetPath,
				(prefab) =>
				{
					var _camera = SingletonMonoBehaviour<ForefrontCanvas>.Instance.Camera.GetComponent<Camera>();
					var _aspect = ViewUtility.GetScreenAspectScale(_camera, Vector3.one, 1.7777778f);
					itemBase.AuraEffect = (GameObject)Instantiate(prefab, SingletonMonoBehaviour<ForefrontCanvas>.Instance.transform);
					var localPosition = itemBase.AuraEffectLocalPosition;
					// The item's offset is scaled per axis by the same aspect factors as the
					// effect. For example, offset (10, 100) with aspect (1.2, 1.1) gives (12, 110,
					// 4).
					itemBase.AuraEffect.transform.localPosition = new Vector3(localPosition.x * _aspect.x, localPosition.y * _aspect.y, 4f);
					itemBase.AuraEffect.transform.localScale = _aspect;
					itemBase.AuraEffect.transform.SetAsFirstSibling();
				}));
			}

			if (!String.IsNullOrEmpty(info.UIEffectAssetPath))
			{
				operations.Add(AssetLoader.LoadAsync<GameObject>(info.UIEffectAssetPath,
				(prefab) =>
				{
					itemBase.UIEffect = (GameObject)Instantiate(prefab, uiEffectContainer);
					var localPosition = itemBase.UIEffectLocalPosition;
					// The UI effect is not aspect-scaled. It keeps the item's x and y inside
					// uiEffectContainer, with z forced to 0.
					itemBase.UIEffect.transform.localPosition = new Vector3(localPosition.x, localPosition.y, 0f);
					itemBase.UIEffect.transform.SetAsFirstSibling();
				}));
			}

			// The item may have nothing of its own to load and return null, so it is added only
			// when present.
			var loader = itemBase.LoadAssets();
			if (loader != null)
			{
				operations.Add(loader);
			}

			// Returns null when there is nothing to load. Otherwise it returns one
			// MixedAsyncOperation combining every pending load.
			return operations.Count == 0 ? null : new MixedAsyncOperation(operations.ToArray());
		}
		protected sealed override void OnOpen()
		{
			var layer = LayerMask.NameToLayer("UI");

			if (itemBase.MainEffect != null)
			{
				// Each effect that was instantiated is moved, with all its children, to the UI
				// layer.
				itemBase.MainEffect.SetLayerRecursively(layer);
			}
			if (itemBase.UIEffect != null)
			{
				itemBase.UIEffect.SetLayerRecursively(layer);
			}
			if (itemBase.AuraEffect != null)
			{
				itemBase.AuraEffect.SetLayerRecursively(layer);
			}

			// The caller's open callback runs before the item's OnOpen. The animation runs through
			// Runner, and the open sound is deferred through Scheduler.DelayFrame.
			OpenCallback.NullSafeInvoke();
			itemBase.OnOpen();

			Runner.Run(StartAnimation());

			Scheduler.DelayFrame(() =>
			{
				Sound.Instance.Play(itemBase.OpenSE);
			});
		}
		protected sealed override void OnClose()
		{
			// The item's OnClose runs before the caller's close callback.
			itemBase.OnClose();
			CloseCallback.NullSafeInvoke();
		}
		protected override void OnBackKey()
		{
			// キー制御
			if (itemBase != null && !itemBase.IsBackKeyEnabled)
			{
				return;
			}
			base.OnBackKey();
		}
		protected override void OnFinish()
		{
			// Main and aura effects live under the ForefrontCanvas, and the tap animator is a
			// separate instance, so each is destroyed explicitly here.
			if (itemBase.MainEffect != null)
			{
				Destroy(itemBase.MainEffect);
			}
			if (itemBase.AuraEffect != null)
			{
				Destroy(itemBase.AuraEffect);
			}
			if (itemBase.UIEffect != null)
			{
				Destroy(itemBase.UIEffect);
			}
			if (tapScreenAnimator != null)
			{
				Destroy(tapScreenAnimator.gameObject);
			}
		}

		private IEnumerator<ICompleter> StartAnimation()
		{
			// Waits for the item's animation, then shows each button group according to the item's
			// flags. The "nonframed" trigger fires only when the tap-screen group is visible.
			yield return itemBase.StartAnimation();
			
			// buttons
			buttonPattern1.SetActive(itemBase.EnableTapScreenButton);
			buttonPattern2.SetActive(itemBase.EnableTransitionButton);
			if (buttonPattern1.activeSelf)
			{
				tapScreenAnimator.SetTrigger("nonframed");
			}
		}
		private void PlayMainEffect(Animator mainEffect, IInfoTrigger info)
		{
			// The type checks are independent rather than else-if, so if info matched more than
			// one type, the later check's trigger would be used.
			string trigger = DefaultAnimationTrigger;
			LoveLevelUpInfo loveLevelUpInfo = info as LoveLevelUpInfo;
			if (loveLevelUpInfo != null)
			{
				trigger = loveLevelUpInfo.MainEffectTrigger;
			}
			SuitUnLockInfo suitUnLockInfo = info as SuitUnLockInfo;
			if (suitUnLockInfo != null)
			{
				trigger = suitUnLockInfo.MainEffectTrigger;
			}
			HomeVoiceMotionSetUnLockInfo homeVoiceMotionSetUnLockInfo = info as HomeVoiceMotionSetUnLockInfo;
			if (homeVoiceMotionSetUnLockInfo != null)
			{
				trigger = homeVoiceMotionSetUnLockInfo.MainEffectTrigger;
			}
			SideStoryUnLockInfo sideStoryUnLockInfo = info as SideStoryUnLockInfo;
			if (sideStoryUnLockInfo != null)
			{
				trigger = sideStoryUnLockInfo.MainEffectTrigger;
			}
			mainEffect.SetTrigger(trigger);
		}
	}
}
