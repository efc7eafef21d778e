/*
 * Parses a five-parameter object command into a fade direction and a duration, and on execution
 * starts a mask fade on the target 2D object with them, logging and skipping the fade when the
 * object is not active.
 */
using UnityEngine;

using Jigbox.NovelKit;

namespace Penguin.View.Story
{
	/// <summary>
	/// オブジェクトマスクのクロスフェード
	/// FadeInならマスクのないスプライトを、フェードアウトならマスクのみを、指定時間経過してから渡す
	/// </summary>
	public class AdvCommandObjectMaskFade : AdvObjectCommandBase
	{
		/// <summary>
		/// IsInの処理。
		/// Initでパースして、ExecuteではIsIn本来の判定だけを行う。
		/// </summary>
		private bool isIn;

		/// <summary>
		/// TimeParamの処理。
		/// </summary>
		private float time;

		public AdvCommandObjectMaskFade(AdvCommandBase command, AdvObjectBase.ObjectType objectType, bool isSub = false) : base (command, objectType, isSub)
		{
			// A command already marked as an error by the base constructor is left as it is, so
			// its parameters are never parsed.
			if (this.Type == CommandType.ErrorCommand)
			{
				return;
			}

			if(!bool.TryParse(IsInParam, out isIn))
			{
				this.Type = CommandType.ErrorCommand;
				this.ErrorMessage = "フェードイン/アウトの指定が不正です。 trueもしくはfalseを入力してください。";
			}

			// Both parses run even after a failure, so when both fail the time message replaces
			// the direction message.
			if(!float.TryParse(TimeParam, out time))
			{
				this.Type = CommandType.ErrorCommand;
				this.ErrorMessage = "フェード時間の指定が不正です。 数値を入力してください。";
			}
		}

		/// <summary>
		/// パラメーターの最小個数
		/// </summary>
		protected override int MinParameterCount
		{
			get
			{
				return 5;
			}
		}

		/// <summary>
		/// パラメーターの最大個数
		/// </summary>
		protected override int MaxParameterCount
		{
			get
			{
				return 5;
			}
		}

		/// <summary>
		/// IsIn（フェードイン）判定のパラメーター
		/// </summary>
		protected string IsInParam
		{
			get
			{
				return Param [3];
			}
		}

		/// <summary>
		/// 時間判定のパラメーター
		/// </summary>
		protected string TimeParam
		{
			get
			{
				return Param [4];
			}
		}

		/// <summary>
		/// コマンド実行処理
		/// </summary>
		protected override void CommandProcess (AdvMainEngine engine, AdvObjectBase obj)
		{
			var am2d = obj as AdvObject2D;

			// An inactive object has not been shown, so the fade is logged as fatal and not
			// started.
			if (!obj.gameObject.activeSelf)
			{
				PeLogger.Fatal("ShowされずにFadeを開始しています。Fadeは行われません。\n" + AdvScriptParams.Join(this.Param));
				return;
			}

			am2d.MaskFade(isIn, time);
		}
	}
}
