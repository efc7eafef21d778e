/*
 * Loads a fade mask onto a 2D novel object. The command takes exactly four parameters, the fourth
 * being the mask path. GraphicResource prefixes that path with "Mask" and the first delimiter so
 * it can be preloaded, and CommandProcess passes the same path to the object's LoadMaskResource.
 */
using UnityEngine;
using Jigbox.NovelKit;

namespace Penguin.View.Story
{
	/// <summary>
	/// オブジェクトフェード用マスクのロード。
	/// </summary>
	public class AdvCommandObjectLoadMask : AdvObjectCommandBase, IAdvCommandGraphicResource
	{
		/// <summary>
		/// 読み込みを示すコマンドパラメーター。
		/// </summary>
		public static readonly string ResourcePrefix = "Mask";

		public AdvCommandObjectLoadMask (AdvCommandBase command, AdvObjectBase.ObjectType objectType, bool isSub = false) : 
			base (command, objectType, isSub)
		{
		}

		public string GraphicResource
		{
			get
			{
				return ResourcePrefix + AdvScriptParams.Delimiter[0] + ResourcePathParam;
			}
		}

		/// <summary>
		/// パラメーターの最小個数
		/// </summary>
		protected override int MinParameterCount
		{
			get
			{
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
				return 4;
			}
		}

		/// <summary>
		/// リソースのパスコマンドパラメーター。
		/// </summary>
		protected string ResourcePathParam
		{
			get
			{
				return Param [3];
			}
		}

		/// <summary>
		/// コマンド独自の処理。
		/// </summary>
		protected override void CommandProcess (AdvMainEngine engine, AdvObjectBase obj)
		{
			// The target is cast with as, so the command is meant for AdvObject2D objects.
			var amgo = obj as AdvObject2D;
			amgo.LoadMaskResource(engine.Loader, ResourcePathParam);
		}
	}
}
