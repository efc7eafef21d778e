/*
 * A test item for the common dialog that pages through four states. The page number starts at 1 in
 * Setup and chooses which buttons appear, the title and the button labels. Yes and No move the
 * page up or down, call RebuildCommonParts and then rewrite the content text. The custom button
 * closes the owning dialog.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.Sandbox.DialogTest
{
    using System;

    using Jackpot;
    using Penguin.View.Common.Dialog;

    public class TestCommonDialogItem : CommonDialogItemBase
    {
        [SerializeField]
        private Text content;

        /// <summary>
        /// Current page, from 1 to 4. Setup sets it to 1, and OnNo and OnYes keep it in that range.
        /// </summary>
        private int page;

        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                // Page 1 offers only Yes, and pages 2 and 3 offer both directions, with page 3
                // adding a yellow frame. Any other page, which in practice is 4, offers No and
                // Custom, so the last page cannot move forward.
                if (page == 1)
                {
                    return CommonDialog.DialogAttribute.YesButton;
                }
                else if (page == 2)
                {
                    return CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton;
                }
                else if (page == 3)
                {
                    return CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton
                           | CommonDialog.DialogAttribute.YellowFrame;
                }
                else
                {
                    return CommonDialog.DialogAttribute.NoButton | CommonDialog.DialogAttribute.CustomButton;
                }
            }
        }

        public override string Title
        {
            get
            {
                if (page == 1)
                {
                    return "Page 1";
                }
                else if (page == 2)
                {
                    return "Page 2";
                }
                else
                {
                    // Pages 3 and 4 share this fallback title.
                    return "No Title";
                }
            }
        }

        public override void OnNo()
        {
            // The decrement happens inside the call and Max then clamps the result. For example,
            // page 2 becomes 1, and page 1 would stay at 1.
            this.page = Math.Max(1, this.page -= 1);
            this.RebuildCommonParts();
            this.content.text = this.GetContentText();
        }

        public override void OnYes()
        {
            // Same pattern, capped at 4: page 3 becomes 4, and 4 stays 4.
            this.page = Math.Min(4, this.page += 1);
            this.RebuildCommonParts();
            this.content.text = this.GetContentText();
        }

        public override void OnCustom()
        {
            this.DialogBase.Close();
        }

        public override string YesButtonText
        {
            get
            {
                // The label is computed from the current page; for example, page 2 shows "Go to
                // page: 3".
                return "Go to page: " + (this.page + 1);
            }
        }

        public override string NoButtonText
        {
            get
            {
                return "Go to page: " + (this.page - 1);
            }
        }

        public override string CustomButtonText
        {
            get
            {
                return "Close";
            }
        }

        /// <summary>
        /// The parameter is ignored, so every setup restarts at page 1.
        /// </summary>
        public override void Setup(IMemory parameter)
        {
            this.page = 1;
        }

        private string GetContentText()
        {
            return "Content: " + this.page;
        }
    }
}
