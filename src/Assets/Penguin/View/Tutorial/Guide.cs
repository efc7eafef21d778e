namespace Penguin.View.Tutorial
{
	/// <summary>
	/// メインプレイチュートリアルの一手: カーソルを合わせるオブジェクトと、押させるボタン.
	/// </summary>
	public class Guide
	{
		public Guide(string cursorTrackObjectPath, string nextButtonPath, bool isDialog = false, float rotation = 0f, float offsetPositionX = 0f, float offsetPositionY = 0f)
		{
			CursorTrackObjectPath = cursorTrackObjectPath;
			NextButtonPath = nextButtonPath;
			IsDialog = isDialog;
			Rotation = rotation;
			OffsetPositionX = offsetPositionX;
			OffsetPositionY = offsetPositionY;
		}

		/// <summary>ダイアログの中を指すか(ダイアログが開いていても進める)</summary>
		public bool IsDialog { get; private set; }

		/// <summary>カーソルを合わせるオブジェクトのパス(サブシーンのルートから; "ForefrontCanvas/" で始まれば最前面から)</summary>
		public string CursorTrackObjectPath { get; private set; }

		/// <summary>押すと次へ進むボタンのパス</summary>
		public string NextButtonPath { get; private set; }

		/// <summary>カーソルの向き(度)</summary>
		public float Rotation { get; private set; }

		public float OffsetPositionX { get; private set; }

		public float OffsetPositionY { get; private set; }
	}
}
