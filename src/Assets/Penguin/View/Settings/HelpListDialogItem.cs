/*
 * Shows the help categories as a scrolling list inside a common dialog, with title and button
 * texts read from SettingsDM. On start it hands the tile list its cell prefab and then binds one
 * adaptor per help category. The list view therefore gets its prefab before any adaptors reach it.
 */
using System.Collections.Generic;
using Penguin.DM;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using UnityEngine;

namespace Penguin.View.Settings
{
    public class HelpListDialogItem : CommonDialogItemBase
    {
        [SerializeField]
        private GameObject cellPrefab;

        [SerializeField]
        private PenguinTileList listView;

        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                // Both flags are OR-ed together, so the dialog carries the large horizontal layout
                // and the white custom button at once.
                return CommonDialog.DialogAttribute.HorizonLarge | CommonDialog.DialogAttribute.WhiteCustomButton;
            }
        }

        public override string Title
        {
            get
            {
                return SettingsDM.GetSettingsHelpTitle();
            }
        }

        public override string NoButtonText
        {
            get
            {
                return SettingsDM.GetSettingsHelpNo();
            }
        }

        public override string WhiteCustomButtonText
        {
            get
            {
                return SettingsDM.GetWhiteCustomButtonText();
            }
        }

        public override SoundCueInfo CustomButtonSE
        {
            get
            {
                // Pressing the white custom button plays the common cancel cue.
                return SoundDM.GetCueInfo(Penguin.DM.Dbapi.SoundEvent.CommonCancel);
            }
        }

        protected override void OnStart()
        {
            listView.CellPrefab = cellPrefab;
            UpdateScrollItem();
        }

        private void UpdateScrollItem()
        {
            IList<SettingsDM.HelpCategory> helpCategoryList = SettingsDM.GetHelpCategoryList();
            // The category list is fetched anew from SettingsDM on each call, and every category
            // is wrapped in its own adaptor.
            IList<CellAdaptor<SettingsDM.HelpCategory>> adaptors = CellAdaptor<SettingsDM.HelpCategory>.CreateAdaptorList(helpCategoryList, null, null, null, null);
            listView.BindAdaptors(adaptors);
        }
    }
}
