/*
 * Copies one guide scene master row into the read-only values a tutorial image dialog shows,
 * choosing a single media path.
 */
using Penguin.DM.Dbapi;

namespace Penguin.DM {
	/// <summary>
	/// ImageInDialogEventが発生したときに返す情報
	/// </summary>
	public class TutorialImageDialogInfo {

		public TutorialImageDialogInfo(GuideSceneMaster.Row m) {
			Guide = m.Guide;
			// An image asset path wins over a movie; a movie name becomes "Movie/<name>.usm", and
			// with neither Path is null.
			if (!string.IsNullOrEmpty(m.AssetPath)) {
				Path = m.AssetPath;
			} else if (!string.IsNullOrEmpty(m.MovieAssetPath)) {
				Path = string.Format("Movie/{0}.usm", m.MovieAssetPath);
			} else {
				Path = null;
			}

			Caption = m.Caption;
			Title = m.Title;
			// NoLabel is set only for confirmation dialogs and otherwise stays null; YesLabel is
			// copied either way.
			if (m.IsConfirmationButton) {
				YesLabel = m.YesLabel;
				NoLabel = m.NoLabel;
			} else {
				YesLabel = m.YesLabel;
			}
			ToSubSceneName = m.ToSubSceneName;
		}

		#region プロパティ
		/// <summary>表示する画像・動画の名前。</summary>
		public GuideScene Guide { get; private set; }

		/// <summary>表示する画像・動画のパス　どちらも無い場合はnull</summary>
		public string Path { get; private set; }

		/// <summary>キャプション　説明文</summary>
		public string Caption { get; private set; }

		/// <summary>タイトルとなる単語</summary>
		public string Title { get; private set; }

		/// <summary>「はい」ボタンに表示する値</summary>
		public string YesLabel { get; private set; }

		/// <summary>「いいえ」ボタンに表示する値</summary>
		public string NoLabel { get; private set; }

		/// <summary>「はい」を押したとき、遷移を試みる次のシーン</summary>
		public string ToSubSceneName { get; private set; }
		#endregion

	}
}
