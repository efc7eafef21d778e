/*
 * A dialog used by the test scene. When opened, it hooks one close button to Close and the other
 * to CloseImmediately. It then fills its input field from the optional index parameter before
 * Base.OnOpen runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.Sandbox.DialogTest
{
    using Penguin.View.Common.Dialog;

    public class TestDialog : Base
    {
        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private Button closeImmediateButton;

        [SerializeField]
        private InputField inputfield;

        public void OnCloseButton()
        {
            this.Close();
        }

        public void OnCloseImmediateButton()
        {
            this.CloseImmediately();
        }

        protected override void OnOpen()
        {
            this.closeButton.onClick.AddListener(this.OnCloseButton);
            this.closeImmediateButton.onClick.AddListener(this.OnCloseImmediateButton);
            var parameters = this.Request.Parameters;
            // With no parameters, as from a plain open, the text is "test"; with index 2 it
            // becomes "test : 2".
            if (parameters != null && parameters.ContainsKey("index"))
            {
                this.inputfield.text = string.Format("test : {0}", parameters.Get<int>("index"));
            }
            else
            {
                this.inputfield.text = "test";
            }

            base.OnOpen();
        }
    }
}
