/*
 * Runs start-up in the Intro scene and then moves on to a target scene. LoadIntroScene clears the
 * scene stack, stores the target in a static field and loads Intro. Awake then runs the first-time
 * Initialize or, once Initialized is set, Restart. Both end in Callback, which loads the stored
 * scene, or the title when none was given.
 */
using Jackpot;
using Jigbox.SceneTransition;
using Penguin.DM;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Canvas;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Effect;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Penguin.View.Intro
{
	/// <summary>
	/// 初期起動処理
	/// </summary>
	public partial class Intro : MonoBehaviour
	{
		#region 変数
		/// <summary>指定する遷移先のシーン情報</summary>
		private static SceneInfo info;
		/// <summary>初期処理が完了しているかどうか</summary>
		public static bool Initialized { get; private set; } = false;
		#endregion
		#region シリアライズ変数
		/// <summary>事前ロードするフォント</summary>
		[SerializeField]
		private Font font = default;
		#endregion
		#region 公開メソッド
		/// <summary>
		/// 指定するシーンを設定してイントロシーンに遷移します
		/// </summary>
		/// <param name="info">遷移先に指定したいシーン情報</param>
		public static void LoadIntroScene(SceneInfo info = null)
		{
			StackableSceneManager.Instance.ClearSceneStack();
			Intro.info = info;
			SceneManager.LoadScene("Intro");
		}
		#endregion

		#region プライベートメソッド
		/// <summary>
		/// 初期化処理を行います。
		/// </summary>
		private void Awake()
		{
			if (!Initialized)
			{ Initialize(Callback); }
			else
			{ Restart(Callback); }
		}
		private void Callback()
		{
			// The target is cleared after use, so a later entry without a scene goes to the title.
			var sceneName = (info == null ? SceneInfo.Title : info).Name;
			info = null;
			Initialized = true;
			SceneManager.LoadScene(sceneName);
		}
		/// <summary>
		/// 初回用の初期化処理
		/// </summary>
		/// <param name="callback">リフレッシュ処理終了後呼ばれるコールバック</param>
		private void Initialize(Action callback)
		{
			BuglyAgent.ConfigDebugMode(false);
			BuglyAgent.EnableExceptionHandler();
			// Logging is turned off both in the Jackpot logger and in Unity's own logger.
			Jackpot.Logger.SetLogLevel(Jackpot.LogLevel.Off);
			Debug.logger.logEnabled = false;
			Sound.Instance.StartLatencyEstimation();
			// Pre-renders these glyphs at size 280 into the font texture.
			font.RequestCharactersInTexture("■□◇", 280);
			SystemUtility.UseHalfRefreshRate();

			ErrorReporter.Instance.EnsureCreation();
			// DontDestroyOnLoad なインスタンスの作成
			ForefrontCanvas.Instance.EnsureCreation();
			SemifrontCanvas.Instance.EnsureCreation();
			TapEffect.Initialize();

			// デフォルトのシーン遷移演出を設定
			SceneTransitionManager.Instance.DefaultTransitionPrefabPath
				= AssetPath.DefaultTransitionPath;

			NativeInput.AttachNativeInput_();

			// The callback, and so the next scene load, waits until IntroDM initialization
			// finishes.
			IntroDM.Initialize(() =>
			{
				ActionExtends.NullSafeInvoke(callback);
			});
		}
		/// <summary>
		/// リスタート処理
		/// </summary>
		/// <param name="callback">リフレッシュ処理終了後呼ばれるコールバック</param>
		private void Restart(Action callback)
		{
			// アセットのロードが完了するのを待ってから破棄を行う
			WaitAssetLoader(() =>
			{
				// ダイアログが表示中にボタンを押された場合の
				// リフレッシュで、ダイアログが消えていなかった対処
				Penguin.View.Common.Dialog.Base.CloseAll();
				// ローディングが表示中にリフレッシュしたら表示されたままになるため表示を消す
				Loading.Reset();
				// BGMの再開処理を停止する
				BGMRestarter.Stop();
				// サウンドを全てアンロードする
				Sound.Instance.UnloadAll();
				// 破壊可能なシングルトンクラスを破棄
				SingletonMonoBehaviourBase.DestroyAll();
				// ライブ準備の遷移エフェクトが残っていれば削除
				LivePrepareTransitionEffect effect
					= FindObjectOfType<LivePrepareTransitionEffect>();
				if (effect != null) { Destroy(effect.gameObject); effect = null; }
				SceneTransitionManager.Instance.DefaultTransitionPrefabPath = AssetPath.DefaultTransitionPath;

				// The canvases and the tap effect that were destroyed with the singletons above
				// are recreated only after IntroDM.Restart finishes, just before the callback
				// runs.
				IntroDM.Restart(() =>
				{
					// 破棄したシングルトンを作り直す
					ForefrontCanvas.Instance.EnsureCreation();
					SemifrontCanvas.Instance.EnsureCreation();

					TapEffect.Initialize();

					ActionExtends.NullSafeInvoke(callback);
				});

				// Runs right after IntroDM.Restart is started, not in its completion.
				SendKeepAlive keepAlive = FindObjectOfType<SendKeepAlive>();
				if (keepAlive != null) { Destroy(keepAlive.gameObject); keepAlive = null; }
			});
		}
		#endregion
	}
}
