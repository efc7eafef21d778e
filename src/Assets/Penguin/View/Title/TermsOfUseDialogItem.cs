/*
 * Shows the terms-of-use agreement dialog with a toggle that switches the long text between terms
 * and privacy policy. A caller builds the parameter with CreateParameter, because the key it uses
 * is private. Setup then creates the scroll view from a prefab, stores the completion action, and
 * fills the text with the first tab. Agreeing records the latest terms through TitleDM, passing on
 * the stored action, and closes. Declining closes and returns to the title.
 */
using SelmeVel;
using Jackpot;
using Penguin.DM;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Jigbox.Components;
using UnityEngine;

namespace Penguin.View.Title
{
    public class TermsOfUseDialogItem : CommonDialogItemBase
    {
        [SerializeField]
        private GameObject longTextScrollViewPrefab;

        [SerializeField]
        private RectTransform longTextScrollViewParent;
        /// <summary>
        /// Created from the prefab in Setup; it is null before Setup runs.
        /// </summary>
        private LongTextScrollView longTextScrollView;

        [SerializeField]
        private ToggleGroup toggleGroup;

        private System.Action completeAction;
        /// <summary>
        /// This key is private, so only CreateParameter can produce a memory that Setup can read.
        /// </summary>
        private static readonly string CompleteActionKey = "CompleteActionKey";

        public override CommonDialog.DialogAttribute Attribute
        {
            get { return CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton | CommonDialog.DialogAttribute.HorizonLarge; }
        }

        public override string Title
        {
            get { return TitleDM.GetTermOfUseTitle(); }
        }

        public override string YesButtonText
        {
            get { return TitleDM.GetTermOfUseYes(); }
        }

        public override string NoButtonText
        {
            get { return TitleDM.GetTermOfUseNo(); }
        }

        /// <summary>
        /// iOS最新利用規約同意カラパラメータ作成
        /// </summary>
        /// <param name="complete">同意押下時コールバック</param>
        public static IMemory CreateParameter(System.Action complete)
        {
            var parameter = new Jackpot.Memory();
            parameter.Set(CompleteActionKey, complete);
            return parameter;
        }

        public override void Setup(IMemory parameter)
        {
            // Each Setup call creates a new scroll view instance under the parent.
            var longTextScrollViewObject = GameObject.Instantiate(this.longTextScrollViewPrefab);
            this.longTextScrollView = longTextScrollViewObject.GetComponent<LongTextScrollView>();
            // Passing false keeps local layout values, so the view takes its placement from the
            // parent. SetParentSize runs only after parenting, because it needs the parent.
            longTextScrollViewObject.transform.SetParent(this.longTextScrollViewParent, false);

            this.longTextScrollView.SetParentSize();

            // Get is used, not TryGet, so the parameter must come from CreateParameter.
            this.completeAction = parameter.Get<System.Action>(CompleteActionKey);
            this.toggleGroup.AddEvent(this.OnClickToggle);

            // Firing index 0 by hand fills the view with the terms text before the user touches a
            // toggle.
            this.toggleGroup.OnActiveToggleChangedDelegates.Execute(0);
        }

        /// <summary>
        /// 同意押下
        /// </summary>
        public override void OnYes()
        {
            // The completion action goes to TitleDM instead of being invoked here; the dialog
            // closes right after the call returns.
            TitleDM.ReadLatestTermsOfUse(this.completeAction);
            base.Close();
        }

        /// <summary>
        /// 不同意押下
        /// </summary>
        public override void OnNo()
        {
            // The dialog closes first, then the title screen is reloaded with the same argument
            // used elsewhere in this scene.
            base.Close();
            Transition.BackToTitle(true);
        }

        /// <summary>
        /// Toggle切り替え時
        /// </summary>
        /// <param name="toggle">0=利用規約, 1以上=プライバシーポリシー</param>
        private void OnClickToggle(int toggle)
        {
            if (toggle == 0)
            {
                this.longTextScrollView.SetTextString(TitleDM.GetTermsOfUseText());
            }
            else
            {
                this.longTextScrollView.SetTextString(TitleDM.GetPrivacyPolicyText());
            }
        }
    }
}
