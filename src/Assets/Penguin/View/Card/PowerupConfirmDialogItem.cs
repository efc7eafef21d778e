/*
 * Confirmation dialog shown before powering up a card. The caller packs the base card id, the
 * material entries and the campaigns with CreateParameter. Setup only stores them, and OnOpen
 * builds one thumbnail cell per entry in the grid. OnOpen also splits the entries into material
 * card ids and experience items and shows the warnings CardLevelupDM returns for them, one per
 * line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using Penguin.DM;
using Jackpot;
using Penguin.DM.Dbapi;
using Jigbox.Components;

namespace Penguin.View.Card
{
	public class PowerupConfirmDialogItem : CommonDialogItemBase
	{
		static readonly string BaseCardIdKey = "BaseCardId";
		static readonly string LevelupObjectsKey = "LevelupObjects";
		static readonly string CampaignKey = "CampaignKey";

		[SerializeField]
		TextView warningText = null;

		[SerializeField]
		GridLayoutGroup thumbnailGrid = null;

		/// <summary>
		/// Stored by Setup and read in OnOpen, so Setup must run before the dialog opens.
		/// </summary>
		IMemory initialParameter;
		IList<CardLevelupDM.CardLevelUpCampaign> campaigns;

		public override string Title
		{
			get
			{
				return LocaleDM.GetText("card", "ui_View_Card_DialogItem_PowerupConfirmDialogItem_1");
			}
		}

		public override CommonDialog.DialogAttribute Attribute
		{
			get
			{
				return CommonDialog.YesNoDialogAttribute;
			}
		}

		public override string YesButtonText
		{
			get
			{
				return LocaleDM.GetText("card", "ui_View_Card_DialogItem_PowerupConfirmDialogItem_2");
			}
		}

		public override SoundCueInfo YesButtonSE
		{
			get
			{
				return SoundDM.GetCueInfo(SoundEvent.CommonDecisionStart);
			}
		}

		public static IMemory CreateParameter(int baseCardId, IList<PowerupObject> levelupObjects, IList<CardLevelupDM.CardLevelUpCampaign> campaigns)
		{
			var parameter = new Memory();
			parameter.Set(BaseCardIdKey, baseCardId);
			parameter.Set(LevelupObjectsKey, levelupObjects);
			parameter.Set(CampaignKey, campaigns);

			return parameter;
		}

		public override void Setup(IMemory parameter)
		{
			this.initialParameter = parameter;
		}

		public override void OnOpen()
		{
			var baseCardId = initialParameter.Get<int>(BaseCardIdKey);
			var levelupObjects = initialParameter.Get<IList<PowerupObject>>(LevelupObjectsKey);
			var campaigns = initialParameter.Get<IList<CardLevelupDM.CardLevelUpCampaign>>(CampaignKey);

			//サムネ生成
			var prefab = AssetLoader.Load<GameObject>(AssetPath.PowerupItemCellPath);

			// A cell is made for every entry, whether it holds a card or an item.
			for (var i = 0; i < levelupObjects.Count; i++)
			{
				var instance = Instantiate(prefab);
				var cell = instance.GetComponent<PowerupItemCell>();

				// Passing false keeps the prefab's local layout values so the grid can place the
				// cell.
				cell.transform.SetParent(thumbnailGrid.transform, false);
				cell.ApplyValueObject(levelupObjects[i]);
			}

			// Filtered on Card and on Item separately, so an entry holding both would count both
			// as a card and as an item.
			var cardIds = levelupObjects
							.Where(x => x.Card != null)
							.Select(x => (x.Card.Data as CardThumbnail).UserCardId)
							.ToList();

			var items = levelupObjects
						.Where(x => x.Item != null)
						.Select(x => new UseExpItem(x.Item, x.Amount))
						.ToList<ICardExpItem>();

			//警告生成
			var warnings = CardLevelupDM.GetLevelUpWarnings(baseCardId, cardIds, items, campaigns);
			// With no warnings the text becomes empty; three warnings become three lines.
			warningText.Text = string.Join("\n", warnings.ToArray());

		}

	}
}
