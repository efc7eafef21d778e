using Penguin.Loader;
using System;
using System.Collections;

namespace Penguin.View.Intro
{
	/// <summary>
	/// 初期起動処理 (アセットのロード待ち)
	/// </summary>
	public partial class Intro
	{
		#region プライベートメソッド
		/// <summary>
		/// 実行中のアセットのロードが全て終わってからコールバックを呼びます。
		/// </summary>
		/// <param name="callback">ロード完了後に呼ばれるコールバック</param>
		private void WaitAssetLoader(Action callback)
		{
			StartCoroutine(WaitAssetLoaderCoroutine(callback));
		}
		private IEnumerator WaitAssetLoaderCoroutine(Action callback)
		{
			while (AssetLoader.IsLoading)
			{ yield return null; }
			ActionExtends.NullSafeInvoke(callback);
		}
		#endregion
	}
}
