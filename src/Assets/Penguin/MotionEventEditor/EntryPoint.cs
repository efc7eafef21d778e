/*
 * Debug scene for choosing an idol and a suit and previewing the Live2D model. LoadAssets builds
 * the model for the suit Live2DDebugDM currently reports and places it under live2dRoot. LoadDM
 * fills two dropdowns from the idol list and the favorite idol's suits, and wires handlers that
 * share the idols, idol, suits and suit fields. Clicking the button applies the chosen suit
 * through ChangeSuit and then reloads the active scene, so LoadAssets builds the model again with
 * the new suit.
 */
using Jigbox;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View;
using Penguin.View.Live2D;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Penguin.MotionEventEditor
{
	public class EntryPoint : EntryPointBase
	{
		[SerializeField]
		private Transform live2dRoot;

		[SerializeField]
		private SimpleButton button;
		[SerializeField]
		private Dropdown idolSelect;
		[SerializeField]
		private Dropdown suitSelect;

		Idol[] idols;
		Idol idol;
		Suit[] suits;
		Suit suit;

		protected override IAsyncOperation LoadAssets()
		{
			return Live2DFactory.CreateIdolModel(
				Live2DDebugDM.GetSuit(),
				model =>
				{
					SetupIdolModel(model);
				});
		}

		protected override ICompleter LoadDM()
		{
			idols = Live2DDebugDM.GetAllIdols().ToArray();
			idol = Live2DDebugDM.GetFavoriteIdol();
			suits = Live2DDebugDM.GetAllSuits(idol).ToArray();
			// suit stays null when the idol has no suits; the click handler checks for that.
			suit = suits.FirstOrDefault();

			idolSelect.AddOptions(idols.Select(x => x.Name).ToList());
			suitSelect.AddOptions(suits.Select(x => x.ModelName).ToList());

			idolSelect.onValueChanged.AddListener((value) =>
			{
				// The dropdown index matches the array index because options were added in array
				// order.
				idol = idols[value];
				suits = Live2DDebugDM.GetAllSuits(idol).ToArray();
				// Changing idol resets the chosen suit to that idol's first suit and rebuilds the
				// suit options.
				suit = suits.FirstOrDefault();
				suitSelect.ClearOptions();
				suitSelect.AddOptions(suits.Select(x => x.ModelName).ToList());
			});

			suitSelect.onValueChanged.AddListener((value) =>
			{
				suit = suits[value];
			});

			button.AddEvent(InputEventType.OnClick, () =>
			{
				// With no suit available it only logs an error and does not change or reload
				// anything.
				if(suit == null)
				{
					Debug.LogError("衣装がありません");
					return;
				}
				// The scene name is read before ChangeSuit so its callback reloads this same
				// scene.
				string sceneName = SceneManager.GetActiveScene().name;
				Live2DDebugDM.ChangeSuit(idol, suit, () =>
				{
					SceneManager.LoadScene(sceneName);
				});
			});

			return null;
		}

		private void SetupIdolModel(IdolModel idolModel)
		{
			idolModel.transform.SetParent(live2dRoot, false);

			// Each idol id has its own UI offset giving X, Y and a uniform scale.
			var offsetTransform = Penguin.DM.Live2DDM.GetUISceneOffsetTransform(idolModel.IdolId);
			idolModel.transform.localPosition = new Vector3(offsetTransform.X, offsetTransform.Y, 0.0f);
			idolModel.transform.localScale = Vector3.one * offsetTransform.Scale;
			// Starts the model's waiting animation with the debug waiting-voice motion and
			// moving-back motion.
			idolModel.SetWaitingAsync(Penguin.DM.Live2DDebugDM.GetWaitingVoiceMotion(), Penguin.DM.Live2DDebugDM.GetMovingBackMotion());
		}
	}
}
