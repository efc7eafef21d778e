using Jigbox.NovelKit;

namespace Penguin.View.Story
{
	/// <summary>
	/// 小説専用のバックログ管理クラス。
	/// ペンギン独自の仕様に沿ってオーバーライドします。
	/// </summary>
	public class AdvBacklogManager : Jigbox.NovelKit.AdvBacklogManager
	{
		/// <summary>
		/// このクラス固有のテキスト設定処理。
		/// 全角スペースのみのテキストの場合は、テキストを表示に追加せずリターンします。
		/// </summary>
		/// <param name="info">情報</param>
		public override void SetText(AdvWindowTextController.TextInfo info)
		{
			// ラベル無し + テキスト空文字の場合はreturn
			if(string.IsNullOrEmpty(info.Label) && info.Text == "\u3000")
			{
				// Only an unlabelled line that is exactly one ideographic space is dropped; longer
				// runs still reach the backlog.
				return;
			}
			// 通常はこのまま返す
			base.SetText(info);
		}
	}
}
