/*
 * Builds a contact dialog with ten FAQ buttons; each click plays the decision sound effect and
 * then opens an FAQ dialog with its own title and message keys. The buttons are serialized
 * references set in the inspector, and every click handler is registered once in OnAwake, so all
 * ten fields must be assigned before the component wakes. The dialog frame uses a close button and
 * the large horizontal layout, and its title and no-button label come from the FAQ and settings
 * data lookups.
 */
using Jigbox;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using UnityEngine;

namespace Penguin.View.Settings
{
  public class CommonContactDialogItem : CommonDialogItemBase
  {
    /// <summary>
    /// OnAwake binds each faqButtonN to exactly one title/message key pair, so putting a different
    /// button in this slot changes which FAQ entry that button opens.
    /// </summary>
    [SerializeField]
    private SimpleButton faqButton1;
    [SerializeField]
    private SimpleButton faqButton2;
    [SerializeField]
    private SimpleButton faqButton3;
    [SerializeField]
    private SimpleButton faqButton4;
    [SerializeField]
    private SimpleButton faqButton5;
    [SerializeField]
    private SimpleButton faqButton6;
    [SerializeField]
    private SimpleButton faqButton7;
    [SerializeField]
    private SimpleButton faqButton8;
    [SerializeField]
    private SimpleButton faqButton9;
    [SerializeField]
    private SimpleButton faqButton10;

    /// <summary>
    /// The frame flags match the other settings dialogs in this folder: a close button plus the
    /// large horizontal size.
    /// </summary>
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
        // The title is looked up by key on every read rather than cached in a field.
        return FaqDM.GetEmbeddedText("FAQ.DialogTitle");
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
    /// Registers one click handler per button; each lambda captures only string literals, so no
    /// handler depends on any later state of this item.
    /// </summary>
    protected override void OnAwake()
    {
      this.faqButton1.AddEvent(InputEventType.OnClick, (DelegatableObject.Callback) (() =>
      {
        SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetDecisionSeCue());
        // The message key need not share the button's number: this button pairs title 1 with
        // message 11, and button 4 pairs title 4 with message 12.
        FaqDialog.Open("FAQ.DialogTitle1", "FAQ.DialogMessage11");
      }));
      this.faqButton2.AddEvent(InputEventType.OnClick, (DelegatableObject.Callback) (() =>
      {
        SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetDecisionSeCue());
        FaqDialog.Open("FAQ.DialogTitle2", "FAQ.DialogMessage2");
      }));
      this.faqButton3.AddEvent(InputEventType.OnClick, (DelegatableObject.Callback) (() =>
      {
        SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetDecisionSeCue());
        FaqDialog.Open("FAQ.DialogTitle3", "FAQ.DialogMessage3");
      }));
      this.faqButton4.AddEvent(InputEventType.OnClick, (DelegatableObject.Callback) (() =>
      {
        SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetDecisionSeCue());
        FaqDialog.Open("FAQ.DialogTitle4", "FAQ.DialogMessage12");
      }));
      this.faqButton5.AddEvent(InputEventType.OnClick, (DelegatableObject.Callback) (() =>
      {
        SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetDecisionSeCue());
        FaqDialog.Open("FAQ.DialogTitle5", "FAQ.DialogMessage5");
      }));
      this.faqButton6.AddEvent(InputEventType.OnClick, (DelegatableObject.Callback) (() =>
      {
        SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetDecisionSeCue());
        FaqDialog.Open("FAQ.DialogTitle6", "FAQ.DialogMessage6");
      }));
      this.faqButton7.AddEvent(InputEventType.OnClick, (DelegatableObject.Callback) (() =>
      {
        SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetDecisionSeCue());
        FaqDialog.Open("FAQ.DialogTitle7", "FAQ.DialogMessage7");
      }));
      this.faqButton8.AddEvent(InputEventType.OnClick, (DelegatableObject.Callback) (() =>
      {
        SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetDecisionSeCue());
        FaqDialog.Open("FAQ.DialogTitle8", "FAQ.DialogMessage8");
      }));
      this.faqButton9.AddEvent(InputEventType.OnClick, (DelegatableObject.Callback) (() =>
      {
        SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetDecisionSeCue());
        FaqDialog.Open("FAQ.DialogTitle9", "FAQ.DialogMessage9");
      }));
      this.faqButton10.AddEvent(InputEventType.OnClick, (DelegatableObject.Callback) (() =>
      {
        SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetDecisionSeCue());
        FaqDialog.Open("FAQ.DialogTitle10", "FAQ.DialogMessage10");
      }));
    }
  }
}
