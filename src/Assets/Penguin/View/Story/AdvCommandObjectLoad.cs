/*
 * Overrides the graphic-resource key of the base object-load command: the ResourceEmpth marker
 * yields an empty string, and any other path becomes the object type name, the first delimiter
 * character and the path.
 */
using UnityEngine;
using Jigbox.NovelKit;

namespace Penguin.View.Story
{
	/// <summary>
	/// Advのオブジェクト読み込みコマンド。
	/// </summary>
	public class AdvCommandObjectLoad : Jigbox.NovelKit.AdvCommandObjectLoad
	{
		public AdvCommandObjectLoad (AdvCommandBase command, AdvObjectBase.ObjectType objectType, bool isSub = false) : 
			base (command, objectType, isSub)
		{
		}

		public override string GraphicResource
		{
			get
			{
				var resourcePath = ResourcePathParam == AdvCommandObjectLoad.ResourceEmpth ? string.Empty : objectType.ToString() + AdvScriptParams.Delimiter[0] + ResourcePathParam;
				return resourcePath;
			}
		}
	}
}
