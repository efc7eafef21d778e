/*
 * Opens the shared message dialog. Every overload builds a parameter memory with
 * MessageDialogItem.CreateParameter and passes it to CommonDialog.Open with the same prefab path,
 * AssetPath.MessageDialogItemPath. It returns whatever Base that call gives back. The overloads
 * differ only in which of title, attribute, custom parameter and button callback the caller
 * supplies. Where one is left out, they use an empty title, the YesButton attribute, no custom
 * parameter or no callback. The class holds no state, so calls can come in any order.
 */
using Jackpot;
namespace Penguin.View.Common.Dialog
{
	public class MessageDialog
	{
		// メッセージのみ
		public static Base Open(string message)
		{
			// With no title argument, string.Empty goes in the title slot and only the Yes button
			// is asked for.
			var parameter = MessageDialogItem.CreateParameter(string.Empty, message, CommonDialog.DialogAttribute.YesButton);
			// No callback is passed, so the caller tracks the dialog only through the returned
			// Base.
			return CommonDialog.Open(AssetPath.MessageDialogItemPath, parameter);
		}
		public static Base Open(string message, System.Action<CommonDialog.ButtonType, IMemory> callback)
		{
			var parameter = MessageDialogItem.CreateParameter(string.Empty, message, CommonDialog.DialogAttribute.YesButton);
			// The callback gets the pressed CommonDialog.ButtonType together with an IMemory.
			return CommonDialog.Open(AssetPath.MessageDialogItemPath, parameter, callback);
		}
		public static Base Open(string message, CommonDialog.DialogAttribute attribute)
		{
			var parameter = MessageDialogItem.CreateParameter(string.Empty, message, attribute);
			// The caller picks the button set through attribute, and null is passed explicitly as
			// the callback.
			return CommonDialog.Open(AssetPath.MessageDialogItemPath, parameter, null);
		}
		public static Base Open(string message, CommonDialog.DialogAttribute attribute, CommonDialogItemBase.CustomDialogParameter customParameter)
		{
			// CreateParameter takes the custom parameter before the attribute, which is the
			// reverse of this overload's own argument order.
			var parameter = MessageDialogItem.CreateParameter(string.Empty, message, customParameter, attribute);
			return CommonDialog.Open(AssetPath.MessageDialogItemPath, parameter, null);
		}
		public static Base Open(string message, CommonDialog.DialogAttribute attribute, System.Action<CommonDialog.ButtonType, IMemory> callback)
		{
			var parameter = MessageDialogItem.CreateParameter(string.Empty, message, attribute);
			return CommonDialog.Open(AssetPath.MessageDialogItemPath, parameter, callback);
		}
		public static Base Open(string message, CommonDialog.DialogAttribute attribute, CommonDialogItemBase.CustomDialogParameter customParameter, System.Action<CommonDialog.ButtonType, IMemory> callback)
		{
			var parameter = MessageDialogItem.CreateParameter(string.Empty, message, customParameter, attribute);
			return CommonDialog.Open(AssetPath.MessageDialogItemPath, parameter, callback);
		}
		// メッセージ+タイトル
		public static Base Open(string title, string message)
		{
			// Any call with exactly two strings resolves here, so the first string becomes the
			// title; pass one string to get a message with no title.
			var parameter = MessageDialogItem.CreateParameter(title, message, CommonDialog.DialogAttribute.YesButton);
			return CommonDialog.Open(AssetPath.MessageDialogItemPath, parameter, null);
		}
		public static Base Open(string title, string message, CommonDialogItemBase.CustomDialogParameter customParameter)
		{
			// Adds a custom parameter to a titled message while keeping the default YesButton
			// attribute.
			var parameter = MessageDialogItem.CreateParameter(title, message, customParameter, CommonDialog.DialogAttribute.YesButton);
			return CommonDialog.Open(AssetPath.MessageDialogItemPath, parameter, null);
		}
		public static Base Open(string title, string message, System.Action<CommonDialog.ButtonType, IMemory> callback)
		{
			var parameter = MessageDialogItem.CreateParameter(title, message, CommonDialog.DialogAttribute.YesButton);
			return CommonDialog.Open(AssetPath.MessageDialogItemPath, parameter, callback);
		}
		public static Base Open(string title, string message, CommonDialogItemBase.CustomDialogParameter customParameter, System.Action<CommonDialog.ButtonType, IMemory> callback)
		{
			var parameter = MessageDialogItem.CreateParameter(title, message, customParameter, CommonDialog.DialogAttribute.YesButton);
			return CommonDialog.Open(AssetPath.MessageDialogItemPath, parameter, callback);
		}
		public static Base Open(string title, string message, CommonDialog.DialogAttribute attribute)
		{
			var parameter = MessageDialogItem.CreateParameter(title, message, attribute);
			// Calls the two-argument CommonDialog.Open, as the message-only overload does, rather
			// than passing null as the callback.
			return CommonDialog.Open(AssetPath.MessageDialogItemPath, parameter);
		}
		/// <summary>
		/// Here customParameter comes before attribute, unlike the message-only overloads, which
		/// take attribute first; both reach CreateParameter in the same order.
		/// </summary>
		public static Base Open(string title, string message, CommonDialogItemBase.CustomDialogParameter customParameter, CommonDialog.DialogAttribute attribute)
		{
			var parameter = MessageDialogItem.CreateParameter(title, message, customParameter, attribute);
			return CommonDialog.Open(AssetPath.MessageDialogItemPath, parameter);
		}
		public static Base Open(string title, string message, CommonDialog.DialogAttribute attribute, System.Action<CommonDialog.ButtonType, IMemory> callback)
		{
			var parameter = MessageDialogItem.CreateParameter(title, message, attribute);
			return CommonDialog.Open(AssetPath.MessageDialogItemPath, parameter, callback);
		}
		/// <summary>
		/// Takes every option, so passing string.Empty as the title gives the same call the
		/// message-only form makes.
		/// </summary>
		public static Base Open(string title, string message, CommonDialogItemBase.CustomDialogParameter customParameter, CommonDialog.DialogAttribute attribute, System.Action<CommonDialog.ButtonType, IMemory> callback)
		{
			var parameter = MessageDialogItem.CreateParameter(title, message, customParameter, attribute);
			return CommonDialog.Open(AssetPath.MessageDialogItemPath, parameter, callback);
		}
	}
}
