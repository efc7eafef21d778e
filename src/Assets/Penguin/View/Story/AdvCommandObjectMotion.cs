/*
 * Plays a named motion on a Live2D novel object; other object types pass through CommandProcess
 * with no effect. The fourth parameter names the motion, and an optional fifth says whether to
 * wait on it, defaulting to "False" when absent. The constructor rejects a fifth value that is not
 * a boolean string. GraphicResource builds the preload key from "Motion", the first delimiter and
 * the motion name.
 */
using UnityEngine;
using Jigbox.NovelKit;
using System;

namespace Penguin.View.Story
{
	/// <summary>
	/// Advオブジェクトのモーション再生
	/// </summary>
	public class AdvCommandObjectMotion : AdvObjectCommandBase, IAdvCommandGraphicResource
	{
		/// <summary>
		/// モーションのリソースプレフィックス。
		/// <see cref="AdvCommandObjectMotion"/>と併用してリソースを取得できる。
		/// </summary>
		public static readonly string ResourcePrefix = "Motion";

		public AdvCommandObjectMotion(AdvCommandBase command, AdvObjectBase.ObjectType objectType, bool isSub = false) : base(command, objectType, isSub)
		{
			bool outIsWaitingMotion;
			// Only the five-parameter form is checked here; with four parameters IsWaitingParam
			// supplies "False", which bool.Parse in CommandProcess accepts.
			if(Param.Length==MaxParameterCount && !bool.TryParse(IsWaitingParam, out outIsWaitingMotion))
			{
				this.Type = CommandType.ErrorCommand;
				PeLogger.Error("AdvCommandObjectMotion：デフォルトモーションフラグが読み込めませんでした。 \n ch n motion [motion name] [is witing motion default:false]");
			}
		}

		public string GraphicResource
		{
			get
			{
				return ResourcePrefix + AdvScriptParams.Delimiter[0] + MotionParam;
			}
		}

		/// <summary>
		/// パラメーターの最小個数。
		/// </summary>
		protected override int MinParameterCount
		{
			get
			{
				return 4;
			}
		}

		/// <summary>
		/// パラメーターの最大個数。
		/// </summary>
		protected override int MaxParameterCount
		{
			get
			{
				return 5;
			}
		}

		/// <summary>
		///モーションを表すコマンドパラメーター。
		/// </summary>
		protected string MotionParam
		{
			get
			{
				return Param [3];
			}
		}

		/// <summary>
		///モーションを待つかを表すコマンドパラメーター。
		/// </summary>
		protected string IsWaitingParam
		{
			get
			{
				return Param.Length==MaxParameterCount ? Param [4] : false.ToString();
			}
		}

		/// <summary>
		/// コマンド独自の処理。
		/// </summary>
		protected override void CommandProcess(AdvMainEngine engine, AdvObjectBase obj)
		{
			//Live2D以外使わないのでチェックする
			if(obj.Type == AdvObjectBase.ObjectType.Live2D)
			{
				(obj as AdvObjectLive2D).MotionChange(engine, MotionParam, bool.Parse(IsWaitingParam));
			}
		}
	}
}
