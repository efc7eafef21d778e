/*
 * Displays one event mission: a mission sentence and its progress sentence, both passed in as
 * ready-made strings and written to localized text fields.
 */
using Penguin.Extends;

namespace Penguin.View.LiveEvent
{
	/// <summary>
	/// イベントミッション
	/// </summary>
	public class EventMission : ViewBase
	{
		#region シリアライズ変数
		/// <summary>ミッションテキスト</summary>
		[UnityEngine.SerializeField]
		private LocalizedText missionText = default;
		/// <summary>進捗テキスト</summary>
		[UnityEngine.SerializeField]
		private LocalizedText progressText = default;
		#endregion

		#region 公開メソッド
		/// <summary>
		/// ミッション文と進捗文を表示する
		/// </summary>
		/// <param name="missionText">ミッション文</param>
		/// <param name="progressText">進捗文</param>
		public void Setup(string missionText, string progressText)
		{
			// The this qualifier is needed because the parameters hide the fields of the same
			// name.
			this.missionText.text = missionText;
			this.progressText.text = progressText;
		}
		#endregion
	}
}
