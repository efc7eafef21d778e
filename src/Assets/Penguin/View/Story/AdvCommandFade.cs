/*
 * Parses a script fade command and runs it through the AdvFadeManager. The constructor reads the
 * fade type from the second parameter. It then either marks a mask or material preload, or goes on
 * to read position, time, colour and the continual flag, turning the command into an ErrorCommand
 * with a message on the first bad value. GraphicResource exposes the preload path so resources can
 * be gathered ahead of playback. Execute either starts that preload or begins the fade and, unless
 * continual, waits out its duration.
 */
using UnityEngine;

using System;
using Penguin.Extends;

using Jigbox.NovelKit;
using Penguin.DM;

namespace Penguin.View.Story
{
	/// <summary>
	/// Advのフェード処理。
	/// 手前、背景、マスクのフェードを行います。
	/// このクラスを継承して、インターフェースを実装すれば、独自に新しく実装も可能。
	/// </summary>
	public class AdvCommandFade : Jigbox.NovelKit.AdvCommandFade, IAdvCommandGraphicResource
	{
		/// <summary>
		/// フェードインを表すコマンドパラメーター。
		/// </summary>
		protected const string FadeInParameter = "in";
		/// <summary>
		/// フェードアウトを表すコマンドパラメーター。
		/// </summary>
		protected const string FadeOutParameter = "out";
		/// <summary>
		/// フェード用マスクのロードを表すコマンドパラメーター。
		/// </summary>
		protected const string LoadParameter = "loadmask";
		/// <summary>
		/// フェード用マテリアルのロードを表すコマンドパラメーター。
		/// </summary>
		protected const string MaterialParameter = "loadmaterial";
		/// <summary>
		/// フロントを指定するコマンドパラメーター。
		/// </summary>
		protected const string FrontPositionParameter = "front";
		/// <summary>
		/// バックグラウンドを指定するコマンドパラメーター。
		/// </summary>
		protected const string BackPositionParameter = "back";
		/// <summary>
		/// マスクを指定するコマンドパラメーター。
		/// </summary>
		protected const string MaskPositionParameter = "mask";

		/// <summary>
		/// フェードに掛かる時間
		/// </summary>
		private float time = 0;
		/// <summary>
		/// フェードイン、フェードアウトのチェック
		/// フェードインならtrue
		/// </summary>
		private bool isFadeIn = true;
		/// <summary>
		/// トリミングフェードか毛確認
		/// </summary>
		private bool isPositionFront = true;
		/// <summary>
		/// フェードの色
		/// </summary>
		private Color color = Color.black;

		/// <summary>
		/// フェード終了を一定時間遅延するかのフラグ。
		/// </summary>
		private bool isContinual = false;

		/// <summary>
		/// マスクのロードを行うかのフラグ。
		/// </summary>
		private bool isLoadMask = false;

		/// <summary>
		/// フェード用マテリアルのロードを行うかのフラグ。
		/// </summary>
		private bool isLoadMaterial = false;

		/// <summary>
		/// フェードする位置。
		/// </summary>
		private AdvFadeManager.FadePosition fadePosition;

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public AdvCommandFade (AdvCommandBase command) : base(command)
		{
			this.Type = AdvCommandBase.CommandType.Fade;

			// Any value other than the four type keywords stops parsing here, so position, time
			// and colour are never read for it.
			switch (FadeTypeParam)
			{
				case FadeInParameter:
					this.isFadeIn = true;
					break;
				case FadeOutParameter:
					this.isFadeIn = false;
					break;
				case LoadParameter:
					this.isLoadMask = true;
					break;
				case MaterialParameter:
					this.isLoadMaterial = true;
					break;
				default:
					this.Type = AdvCommandBase.CommandType.ErrorCommand;
					this.ErrorMessage = "フェードの種類の指定が不正です。";
					return;//isFadeInは変数の初期値設定のため、fadeType指定が不正なら、他もほぼ不正なので、以降処理しない
			}

			// In the load modes the third parameter is a resource name rather than a position, so
			// the position switch below would reject it.
			if(isLoadMask == true || isLoadMaterial == true)
			{
				//ロードのみのフェード読み込みではパフォーマンス上不要のため飛ばす
				return;
			}
			
			switch(FadePositionParam)
			{
				case FrontPositionParameter:
					this.fadePosition = AdvFadeManager.FadePosition.Front;
					break;
				case BackPositionParameter:
					this.fadePosition = AdvFadeManager.FadePosition.Back;
					break;
				case MaskPositionParameter:
					this.fadePosition = AdvFadeManager.FadePosition.Mask;
					break;
				default:
					this.Type = AdvCommandBase.CommandType.ErrorCommand;
					this.ErrorMessage = "フェードさせる位置の指定が不正です。" + FadePositionParam;
					return;
			}

			// An unparsable time sets time to 0 and passes; only a value that parses as negative
			// is an error.
			if(float.TryParse(TimeParam, out time) && time < 0)
			{
				this.Type = AdvCommandBase.CommandType.ErrorCommand;
				this.ErrorMessage = "時間の指定が不正です。";
				return;//時間が負数も変
			}
			
			//以下、存在しない要素を参照しないよう、チェック
			if(string.IsNullOrEmpty(ColorParam))
			{
				return;
			}
			if(!ColorUtility.TryParseHtmlString(ColorParam, out this.color))
			{
				this.Type = AdvCommandBase.CommandType.ErrorCommand;
				this.ErrorMessage = "色の指定が不正です。";
				return;//色指定が認識できなくても以降の理由で拡張できる処理でもないので、リターンする
			}
			
			if(string.IsNullOrEmpty(ContinualParam))
			{
				return;
			}
			// Any sixth value other than ContinualCommandParameter leaves isContinual false rather
			// than raising an error.
			isContinual = (ContinualParam == ContinualCommandParameter);//もうtryできないようにしてるのでここでの失敗は起こり得ない
		}

		public string GraphicResource
		{
			get
			{
				// The load modes yield the prefix, the first delimiter character and the resource
				// name; a normal fade yields an empty string.
				if (isLoadMask == true)
				{
					return AdvCommandObjectLoadMask.ResourcePrefix + AdvScriptParams.Delimiter[0] + FadePositionParam;
				}
				else if (isLoadMaterial == true)
				{
					return AdvCommandObjectMaterial.ResourcePrefix + AdvScriptParams.Delimiter[0] + FadePositionParam;
				}
                
				return string.Empty;
			}
		}

		/// <summary>
		/// パラメーターの最小個数
		/// </summary>
		protected override int MinParameterCount
		{
			get
			{
				// Indices 1 to 3 (type, position, time) are read without a length check, while
				// indices 4 and 5 are guarded by length checks in ColorParam and ContinualParam.
				return 4;
			}
		}

		/// <summary>
		/// パラメーターの最大個数
		/// </summary>
		protected override int MaxParameterCount
		{
			get
			{
				return 6;
			}
		}

		/// <summary>
		/// フェードの種類コマンドパラメーター。
		/// </summary>
		private string FadeTypeParam
		{
			get
			{
				return Param[1];
			}
		}

		/// <summary>
		/// フェードの位置コマンドパラメーター
		/// </summary>
		private string FadePositionParam
		{
			get
			{
				return Param[2];
			}
		}

		/// <summary>
		/// 時間コマンドパラメーター
		/// </summary>
		private string TimeParam
		{
			get
			{
				return Param[3];
			}
		}

		/// <summary>
		/// 色コマンドパラメーター
		/// </summary>
		private string ColorParam
		{
			get
			{
				return Param.Length > 4 ? Param[4] : string.Empty;
			}
		}

		/// <summary>
		/// 継続コマンドパラメーター
		/// </summary>
		private string ContinualParam
		{
			get
			{
				return Param.Length > 5 ? Param[5] : string.Empty;
			}
		}

		/// <summary>
		/// コマンド実行。
		/// </summary>
		public override bool Execute(AdvMainEngine engine)
		{
			// The preload branches hand the resource name to the manager and return at once
			// without waiting.
			AdvFadeManager manager = engine.FadeManager as AdvFadeManager;

			if (isLoadMask == true)
			{
				manager.LoadMaskResource(engine.Loader as AdvPenguinResourceLoader, FadePositionParam);
				return false; //読み込みなのでラベルは存在しない→待てないのでコマンド継続でEndCheckに飛ばす
			}
			else if (isLoadMaterial == true)
			{
				manager.LoadMaterialResource(engine.Loader as AdvPenguinResourceLoader, FadePositionParam);
				return false; //読み込みなのでラベルは存在しない→待てないのでコマンド継続でEndCheckに飛ばす
			}
			else
			{
				manager.BeginFade(time, color, isFadeIn, fadePosition);
			}

			// Only a non-continual fade with a positive time waits; a continual one skips the wait
			// and returns true.
			if (isContinual == false && time > 0)
			{
				//時間が0の時は時間待機しない
				engine.StatusManager.State.WaitTime(time);
			}

			return isContinual;
		}
	}
}
