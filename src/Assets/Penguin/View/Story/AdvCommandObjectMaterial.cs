/*
 * Sets or clears the material of a novel object. When the material parameter equals
 * MaterialDefault, GraphicResource is empty and the object's material is set to null. Otherwise
 * the name is loaded from under the NovelKit material path prefix, and a missing asset is logged
 * and leaves the current material unchanged.
 */
using System.IO;
using UnityEngine;
using Jigbox.NovelKit;

using Penguin.DM.Dbapi;

namespace Penguin.View.Story
{
	/// <summary>
	/// AdvObjectのマテリアル変更コマンド。
	/// </summary>
	public class AdvCommandObjectMaterial : Jigbox.NovelKit.AdvCommandObjectMaterial
	{
		/// <summary>
		/// マテリアルのリソースプレフィックス（プレフィクスだけ+区切り文字のみなら、コマンド全体で<see cref="AdvCommandObjectMaterial"/>の条件になる）。
		/// </summary>
		public static readonly string ResourcePrefix = "Material";

		public AdvCommandObjectMaterial (AdvCommandBase command, AdvObjectBase.ObjectType objectType, bool isSub = false) : 
			base (command, objectType, isSub)
		{
		}

		public override string GraphicResource 
		{
			get 
			{
				return MaterialParam == MaterialDefault ? string.Empty : ResourcePrefix + AdvScriptParams.Delimiter[0] + MaterialParam;
			}
		}

		protected override void CommandProcess(AdvMainEngine engine, AdvObjectBase obj)
		{
			if (MaterialParam != MaterialDefault) 
			{
				var material = engine.Loader.Load<Material>(Path.Combine(Constant.NovelKitMaterialPathPrefix, MaterialParam));
				
				if (material != null)
				{
					obj.Material = material;
				}
				else
				{
					PeLogger.Error("マテリアルが存在しないため、マテリアルを設定できませんでした。\nマテリアル : " + MaterialParam);
				}
				
			} 
			else
			{
				obj.Material = null;
			}
		}
	}
}
