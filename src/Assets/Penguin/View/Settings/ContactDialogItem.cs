/*
 * Shows the contact menu: one button opens another dialog in-app, and five others open a support
 * mail URI that SupportMailDM builds for a given topic. Every handler plays the decision sound
 * first. The mail handlers then pass the URL opening to Auth.LoginIfCreated as a callback, so the
 * mail client opens only when that callback is invoked. All button handlers and the description
 * text are set up once in OnAwake.
 */
using Jigbox;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using System;
using UnityEngine;

namespace Penguin.View.Settings
{
  public class ContactDialogItem : CommonDialogItemBase
  {
    [SerializeField]
    private SimpleButton commonContactButton;
    [SerializeField]
    private SimpleButton gameContactButton;
    [SerializeField]
    private SimpleButton purchaseContactButton;
    [SerializeField]
    private SimpleButton migrationContactButton;
    [SerializeField]
    private SimpleButton etcContactButton;
    [SerializeField]
    private SimpleButton requestButton;
    [SerializeField]
    private LocalizedText descriptText;

    public override CommonDialog.DialogAttribute Attribute
    {
      get
      {
        return CommonDialog.DialogAttribute.CloseButton | CommonDialog.DialogAttribute.HorizonLarge;
      }
    }

    public override string Title
    {
      get
      {
        return SettingsDM.GetContactTitle();
      }
    }

    public override string NoButtonText
    {
      get
      {
        return SettingsDM.GetContactNo();
      }
    }

    /// <summary>
    /// Wires each serialized button to its handler once, when the item wakes.
    /// </summary>
    protected override void OnAwake()
    {
      this.commonContactButton.AddEvent(InputEventType.OnClick, new DelegatableObject.Callback(this.OnCommonContactButtonClicked));
      this.gameContactButton.AddEvent(InputEventType.OnClick, new DelegatableObject.Callback(this.OnGameContactButtonClicked));
      this.purchaseContactButton.AddEvent(InputEventType.OnClick, new DelegatableObject.Callback(this.OnPurchaseContactButtonClicked));
      this.migrationContactButton.AddEvent(InputEventType.OnClick, new DelegatableObject.Callback(this.OnMigrationContactButtonClicked));
      this.etcContactButton.AddEvent(InputEventType.OnClick, new DelegatableObject.Callback(this.OnEtcContactButtonClicked));
      this.requestButton.AddEvent(InputEventType.OnClick, new DelegatableObject.Callback(this.OnRequestButtonClicked));
      // The description text is filled once from the locale lookup at wake time.
      this.descriptText.text = LocaleDM.GetText("lt", "6995c3ba-2c4e-49ed-81f6-85a0559e3501");
    }

    /// <summary>
    /// This handler opens a second dialog on top instead of a URL, and it is the only handler here
    /// that does not go through Auth.LoginIfCreated.
    /// </summary>
    protected void OnCommonContactButtonClicked()
    {
      SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetDecisionSeCue());
      CommonDialog.Open(AssetPath.CommonContactDialogItemPath);
    }

    protected void OnGameContactButtonClicked()
    {
      SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetDecisionSeCue());
      // The URI is computed inside the lambda, so it is built when the callback runs rather than
      // when the button is clicked.
      Auth.LoginIfCreated((Action) (() => Application.OpenURL(SupportMailDM.GetGameContactMailURI())));
    }

    protected void OnPurchaseContactButtonClicked()
    {
      SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetDecisionSeCue());
      Auth.LoginIfCreated((Action) (() => Application.OpenURL(SupportMailDM.GetPurchaseContactMailURI())));
    }

    protected void OnMigrationContactButtonClicked()
    {
      SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetDecisionSeCue());
      Auth.LoginIfCreated((Action) (() => Application.OpenURL(SupportMailDM.GetMigrationContactMailURI())));
    }

    protected void OnEtcContactButtonClicked()
    {
      SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetDecisionSeCue());
      Auth.LoginIfCreated((Action) (() => Application.OpenURL(SupportMailDM.GetEtcContactMailURI())));
    }

    /// <summary>
    /// Feature requests take the same deferred mail path as the contact topics, but with the
    /// request mail URI.
    /// </summary>
    protected void OnRequestButtonClicked()
    {
      SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetDecisionSeCue());
      Auth.LoginIfCreated((Action) (() => Application.OpenURL(SupportMailDM.GetRequestMailURI())));
    }
  }
}
