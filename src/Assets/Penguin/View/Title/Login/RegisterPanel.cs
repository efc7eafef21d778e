/*
 * Drives a registration dialog that shows one of four sub-panels at a time: the selection screen,
 * the account form, or the two mobile steps. Setup reads the completion callbacks, the form type
 * and the starting panel from the parameter memory. GoToPanel switches panels and wires each
 * panel's back and next actions. CloseAll ends the flow and passes the credentials to the login or
 * bind callback.
 */
using UnityEngine;
using Penguin.Extends;
using System;
using Penguin.View.Common.Dialog;
using SelmeVel.Structure;

namespace Penguin.View.Title.Login
{
    public class RegisterPanel : CommonDialogItemBase
    {
        /// <summary>
        /// Key for the starting-panel string. "normal" and "mobile" skip the selection screen; any
        /// other value, including null, shows it.
        /// </summary>
        public static readonly string RegisterType = "RegisterType";

        /// <summary>
        /// The panels GoToPanel can show. MOBILE_STEP2 is reached only from MOBILE's next action.
        /// </summary>
        private enum RegPanelType
        {
            SELECT,
            MOBILE,
            NORMAL,
            MOBILE_STEP2,

        }

        [SerializeField]
        private GameObject ChooseReg;
        [SerializeField]
        private GameObject AccountReg;
        [SerializeField]
        private GameObject MobileReg1;
        [SerializeField]
        private GameObject MobileReg2;

        public Action<string,string> LastAction { get; private set; }

        public Action<string, string> BindAction { get; private set; }

        public Penguin.View.Title.Utils.LoginUtils.RegisterFormType FormType { get; set; }


        [SerializeField]
        private SimpleButton SelMobile;
        [SerializeField]
        private SimpleButton SelNormal;
        [SerializeField]
        private SimpleButton CloseBtn;

        public override void Setup(Jackpot.IMemory parameter)
        {
            LastAction = parameter.Get<Action<string,string>>(SupportDataLinkUserDataDialogItem.YesCallbackKey);
            BindAction = parameter.Get<Action<string,string>>(Penguin.View.Title.Utils.LoginUtils.BIND_CALLBACK);
            FormType = parameter.Get<Penguin.View.Title.Utils.LoginUtils.RegisterFormType>(Penguin.View.Title.Utils.LoginUtils.REGISTER_FORM_TO);

            string registerMethod = parameter.Get<string>(RegisterType);
            // The selection buttons get their click handlers only in the else branch, when Setup
            // opens on the selection screen.
            if (registerMethod == "normal")
            {
                GoToPanel(RegPanelType.NORMAL);
            }
            else if (registerMethod == "mobile")
            {
                GoToPanel(RegPanelType.MOBILE);
            }
            else
            {
                GoToPanel(RegPanelType.SELECT);
                SelMobile.AddEvent(Jigbox.Components.InputEventType.OnClick, () => GoToPanel(RegPanelType.MOBILE));
                SelNormal.AddEvent(Jigbox.Components.InputEventType.OnClick, () => GoToPanel(RegPanelType.NORMAL));
                CloseBtn.AddEvent(Jigbox.Components.InputEventType.OnClick, () => DialogBase.Close());
            }

            
        }

        /// <summary>
        /// The flag is true only when both values are non-null. For example, userName "a" with
        /// password null closes every dialog and calls no callback. With both values present, this
        /// dialog closes first and then the callback runs. The Login form type uses LastAction and
        /// every other form type uses BindAction.
        /// </summary>
        public void CloseAll(string userName = null, string password = null)
        {
            bool b = (userName != null && password != null);

            if (FormType == Penguin.View.Title.Utils.LoginUtils.RegisterFormType.Login)
            {
                if (b)
                {
                    DialogBase.Close();
                    if (LastAction != null)
                    {
                        LastAction(userName, password);
                    }
                }
                else
                {
                    Penguin.View.Common.Dialog.Base.CloseAll();
                }
            }
            else
            {
                if (b)
                {
                    DialogBase.Close();

                    if (BindAction != null)
                    {
                        BindAction(userName, password);
                    }
                }
                else
                {
                    Penguin.View.Common.Dialog.Base.CloseAll();
                }
            }
        }

        private void BackToSelcet()
        {
            GoToPanel(RegPanelType.SELECT);
        }

        

        /// <summary>
        /// All four panels are hidden first, so at most one stays active. The handlers are assigned
        /// rather than added, so each call replaces the previous ones.
        /// </summary>
        private void GoToPanel(RegPanelType type)
        {
            AccountReg.SetActive(false);
            ChooseReg.SetActive(false);
            MobileReg1.SetActive(false);
            MobileReg2.SetActive(false);
            switch (type)
            {
                case RegPanelType.MOBILE:
                    MobileReg1.SetActive(true);
                    MobileReg1.GetComponent<RegisterMobile>().BackAction = BackToSelcet;
                    // The phone number from step one goes to step two after the switch, which has
                    // already made that panel active.
                    MobileReg1.GetComponent<RegisterMobile>().NextAction = (s) =>
                    {
                        GoToPanel(RegPanelType.MOBILE_STEP2);
                        MobileReg2.GetComponent<RegisterMobileSet>().UserTelNum = s;
                    };

                    break;
                case RegPanelType.NORMAL:
                    AccountReg.SetActive(true);
                    AccountReg.GetComponent<RegisterNomarl>().BackAction = BackToSelcet;
                    break;
                case RegPanelType.SELECT:
                    ChooseReg.SetActive(true);
                    break;
                case RegPanelType.MOBILE_STEP2:
                    MobileReg2.SetActive(true);
                    // Back from step two returns to mobile step one, not to the selection screen.
                    MobileReg2.GetComponent<RegisterMobileSet>().BackAction = () => GoToPanel(RegPanelType.MOBILE);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Closing needs no cleanup here.
        /// </summary>
        public override void OnClose()
        {
            
        }

        public override void OnOpen()
        {
            base.OnOpen();
        }
    }
}
