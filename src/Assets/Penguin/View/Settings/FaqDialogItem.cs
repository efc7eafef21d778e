/*
 * Shows one FAQ entry. CreateParameter resolves a title key and a message key to text and packs
 * both into a Memory, and Setup later reads them back into the title and the description view.
 */
using Jackpot;
using Jigbox.Components;
using Penguin.DM;
using Penguin.View.Common.Dialog;
using UnityEngine;

namespace Penguin.View.Settings
{
  public class FaqDialogItem : CommonDialogItemBase
  {
    [SerializeField]
    private TextView description;
    /// <summary>
    /// This field stays null until Setup runs, so Title returns null before the dialog is set up.
    /// </summary>
    private string title;
    private static readonly string TitleKey = "TitleKey";
    private static readonly string MessageKey = "MessageKey";

    public override string Title
    {
      get
      {
        return this.title;
      }
    }

    public override CommonDialog.DialogAttribute Attribute
    {
      get
      {
        return CommonDialog.DialogAttribute.CloseButton | CommonDialog.DialogAttribute.HorizonLarge;
      }
    }

    public override string NoButtonText
    {
      get
      {
        return SettingsDM.GetContactNo();
      }
    }

    public static IMemory CreateParameter(string titleKey, string messageKey)
    {
      Memory memory = new Memory();
      // The keys become display text here, so Setup receives ready-to-show text rather than keys.
      memory.Set<string>(FaqDialogItem.TitleKey, FaqDM.GetEmbeddedText(titleKey));
      memory.Set<string>(FaqDialogItem.MessageKey, FaqDM.GetEmbeddedText(messageKey));
      return (IMemory) memory;
    }

    public override void Setup(IMemory parameter)
    {
      this.title = parameter.Get<string>(FaqDialogItem.TitleKey);
      this.description.Text = parameter.Get<string>(FaqDialogItem.MessageKey);
    }
  }
}
