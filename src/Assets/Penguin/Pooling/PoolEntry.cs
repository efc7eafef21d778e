using System;
using UnityEngine;

namespace Penguin.Pooling
{
	/// <summary>
	/// プールエントリクラス
	/// </summary>
	public class PoolEntry : IDisposable
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="instance">インスタンス</param>
		public PoolEntry(GameObject instance)
		{
			this.Id = Guid.NewGuid();
			this.Instance = instance;
			this.Using = false;
		}

		/// <summary>
		/// Id取得
		/// </summary>
		public Guid Id { get; private set; }

		/// <summary>
		/// インスタンス取得
		/// </summary>
		public GameObject Instance { get; private set; }

		/// <summary>
		/// インスタンスを使用中か取得／設定
		/// </summary>
		public bool Using { get; set; }

		/// <summary>
		/// 廃棄
		/// </summary>
		public void Dispose()
		{
			// A disposed entry reports Guid.Empty as its Id.
			this.Id = Guid.Empty;
			// Unity's == treats a destroyed object as null, so a second Dispose skips Destroy.
			if (this.Instance != null)
			{
				GameObject.Destroy(this.Instance);
				this.Instance = null;
			}

			this.Using = false;
		}
	}
}
