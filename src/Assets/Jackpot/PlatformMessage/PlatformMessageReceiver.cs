using System;
using UnityEngine;
namespace Jackpot.PlatformMessage {
	/// <summary>
	/// The game's receiver of native platform messages (registered by RennotoId.Initialize): logs the URL scheme the app was launched with.
	/// </summary>
	public class PlatformMessageReceiver : PlatformMessageReceiverBase {
		protected override void OnUrlSchemeReceived(Uri uri) {
			Logger.Get<PlatformMessageReceiver>().Info("launched with url scheme {0}", uri);
		}
	}
}
