/*
 * Renders one help category row in a scrolling list and, when tapped, opens either a tutorial
 * image sequence or a help detail dialog for that category. The list supplies the category through
 * RebindAdaptor, and OnUpdateCell refreshes the label from it.
 */
using System.Linq;
using Jackpot;
using Jigbox;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using UnityEngine;

namespace Penguin.View.Settings {
    public class HelpItem : ViewBase, ICell {
        [SerializeField] private LocalizedText title;
        [SerializeField] private SimpleButton button;

        private CellAdaptor<SettingsDM.HelpCategory> adaptor;

        /// <summary>
        /// Turns off cell events on the old adaptor before switching, so a recycled cell reacts
        /// only through its current adaptor. The argument must be a CellAdaptor of HelpCategory,
        /// because any other type makes the cast yield null.
        /// </summary>
        public void RebindAdaptor(IAdaptor adaptor) {
            if (this.adaptor != null) {
                this.adaptor.SetCellEventEnabled(false);
            }

            this.adaptor = adaptor as CellAdaptor<SettingsDM.HelpCategory>;
            this.adaptor.SetCellEventEnabled(true);
        }

        public void OnUpdateCell() {
            this.UpdateView();
        }

        protected override void OnAwake() {
            this.button.AddEvent(InputEventType.OnClick, this.OnClickButton);
        }

        private void UpdateView() {
            this.title.text = this.adaptor.ValueObject.Name;
        }

        private void OnClickButton() {
            // A tutorial category becomes one image dialog request per tutorial content item, each
            // with the OK label and its own title and caption.
            if (SettingsDM.IsTutorial(this.adaptor.ValueObject)) {
                var tutorialInfos = SettingsDM.GetTutorialContents(this.adaptor.ValueObject);
                var requests = tutorialInfos.Select(x => new ImageDialogRequest(
                    x.Path,
                    x.Caption,
                    SettingsDM.GetSettingsHelpOK(),
                    null,
                    true,
                    x.Title
                )).ToList();
                var parameter = ImageDialogItem.CreateParameter(requests);
                CommonDialog.Open(AssetPath.ImageDialogItemPath, parameter);
            }
            else {
                var parameter = HelpDetailDialogItem.CreateParameter(this.adaptor.ValueObject);
                CommonDialog.Open(AssetPath.HelpDetailDialogItemPath, parameter);
            }
        }
    }
}
