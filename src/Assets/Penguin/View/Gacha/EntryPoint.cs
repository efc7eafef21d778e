/*
 * Runs the gacha scene. On awake it binds the top, animation and result views to itself. It
 * remembers the sub-scene passed to each load, and escape handling checks that sub-scene. It also
 * supplies the gacha-top BGM cue and swaps the background image.
 */
using Penguin.DM;
using Penguin.Loader;
using UnityEngine;

namespace Penguin.View.Gacha
{
	/// <summary>
	/// ガシャのエントリーポイント
	/// </summary>
	public class EntryPoint : EntryPointBase
	{
		/// <summary>
		/// ガシャのトップ
		/// </summary>
		[SerializeField]
		private GachaTop top = null;

		/// <summary>
		/// ガシャアニメーション
		/// </summary>
		[SerializeField]
		private GachaAnimation animation = null;

		/// <summary>
		/// ガシャ結果
		/// </summary>
		[SerializeField]
		private GachaResult result = null;

		/// <summary>
		/// メインで表示されているサブシーン
		/// </summary>
		private SubScene currentSubScene;

		/// <summary>
		/// 現在表示されているサブシーンを公開
		/// </summary>
		/// <value>The current sub scene.</value>
		public SubScene CurrentSubScene {
			get {
				return currentSubScene;
			}
		}

		/// <summary>
		/// シーンBGM
		/// </summary>
		protected override SoundCueInfo SceneBgm {
			get {
				return SoundDM.GetCueInfo(Penguin.DM.Dbapi.SoundEvent.BgmGachaTop);
			}
		}

		/// <summary>
		/// 背景を変更する
		/// </summary>
		/// <param name="imagePath">Image.</param>
		public void ChangeBackground(string imagePath)
		{
			// A null or empty path restores the top view's own background image instead of loading
			// one.
			if (string.IsNullOrEmpty(imagePath))
			{
				GetBGController().SetImage(top.BackgroundImage);
				return;
			}
			AssetLoader.LoadAsync<Texture2D>(imagePath, (asset) => {
				// A failed load leaves the current background unchanged.
				if (asset == null)
				{
					return;
				}
				GetBGController().SetImage(asset);
			});
		}

		protected override void OnAwake()
		{
			top.BindEntryPoint(this);
			animation.BindEntryPoint(this);
			result.BindEntryPoint(this);
		}

		protected override void OnEscapeEvent()
		{
			// The escape is dropped when no sub-scene has loaded yet or while the animation
			// sub-scene is showing.
			if (currentSubScene != null && currentSubScene.Info != SubSceneInfo.GachaAnimation)
			{
				base.OnEscapeEvent();
			}
		}

		protected override void OnLoadSubScene(SubScene subScene)
		{
			// Both CurrentSubScene and OnEscapeEvent read this latest loaded sub-scene.
			currentSubScene = subScene;
		}
	}
}
