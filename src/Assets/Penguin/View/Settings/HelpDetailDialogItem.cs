/*
 * A help dialog that shows the text of one help entry in a scroll view. A caller builds the
 * parameter with CreateParameter, and Setup reads the category back out. LoadDM fetches the entry
 * and stores it before it signals completion. LoadAssets then builds the scroll view and fills it
 * from a text asset or from the entry's inline detail. LoadAssets reads helpDetail without a null
 * check, so LoadDM must finish first.
 */
using System;
using Jackpot;
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using UnityEngine;

namespace Penguin.View.Settings {
    public class HelpDetailDialogItem : CommonDialogItemBase {
        [SerializeField] private GameObject longTextScrollViewPrefab;
        [SerializeField] private RectTransform longTextScrollViewParent;

        /// <summary>
        /// Key shared by CreateParameter and Setup; the category only reaches Setup if both use it.
        /// </summary>
        private static readonly string HelpCategoryKey = "HelpCategoryKey";

        private SettingsDM.HelpCategory category;
        private SettingsDM.HelpDetail helpDetail;

        public override CommonDialog.DialogAttribute Attribute {
            get {
                return
                    CommonDialog.DialogAttribute.HorizonLarge |
                    CommonDialog.DialogAttribute.WhiteCustomButton;
            }
        }

        public override string Title {
            get { return this.helpDetail != null ? this.helpDetail.Title : string.Empty; }
        }

        public override string WhiteCustomButtonText {
            get { return SettingsDM.GetWhiteCustomButtonText(); }
        }

        public override SoundCueInfo CustomButtonSE {
            get { return SoundDM.GetCueInfo(SoundEvent.CommonCancel); }
        }

        public static IMemory CreateParameter(SettingsDM.HelpCategory category) {
            var memory = new Memory();
            memory.Set<SettingsDM.HelpCategory>(HelpDetailDialogItem.HelpCategoryKey, category);
            return memory;
        }

        public override IAsyncOperation LoadAssets() {
            var go = Instantiate(this.longTextScrollViewPrefab);
            var scrollView = go.GetComponent<LongTextScrollView>();

            // Passing false keeps the prefab's local layout values relative to the new parent, and
            // the view is then sized to that parent.
            go.transform.SetParent(this.longTextScrollViewParent, false);
            scrollView.SetParentSize();

            // With a path, the text arrives in the load callback and the operation is returned so
            // the caller can wait on it; otherwise the inline Detail is set at once and null means
            // there is nothing to wait for.
            if (!string.IsNullOrEmpty(this.helpDetail.TextAssetPath)) {
                return AssetLoader.LoadAsync<TextAsset>(
                    this.helpDetail.TextAssetPath,
                    (TextAsset textAsset) => { scrollView.SetTextString(textAsset.text); });
            }

            scrollView.SetTextString(this.helpDetail.Detail);
            return null;
        }

        public override void Setup(IMemory parameter) {
            this.category = parameter.Get<SettingsDM.HelpCategory>(HelpDetailDialogItem.HelpCategoryKey);
        }

        public override AsyncRunner.ICompleter LoadDM() {
            return new AsyncRunner.Completer(
                (Action complete) => {
                    SettingsDM.GetHelpDetail(
                        this.category,
                        (SettingsDM.HelpDetail res) => {
                            // Stored before BuildCommonParts and complete(), so from then on Title
                            // returns the entry's title instead of an empty string.
                            this.helpDetail = res;
                            DialogBase.BuildCommonParts();
                            complete();
                        });
                });
        }
    }
}
