/*
 * Animates a field of penlights through one material. Awake precomputes a 32-sample angle table
 * for each motion in CyalumeModel and colours the light mesh from the deck and music idols. The
 * preset methods then pick a table, speed, delay and centre through SetMotion. Each frame Update
 * advances a playback time, wraps it into 0 to 1 for the shader and ramps the lights on over a
 * fixed window. OnBeat, once beat sync is on, snaps that time to the beat grid and derives the
 * speed from the beat length.
 */
using System.Collections.Generic;
using UnityEngine;
using Penguin.DM;

namespace Penguin.View.LivePerformance
{
	/// <summary>
	/// ペンライトの動きと色を制御するコンポーネント
	/// </summary>
	public class Cyalume : MonoBehaviour
	{
		/// <summary>
		/// 点灯し始める時間
		/// </summary>
		private static readonly float ChangeLightBegin = 2f;

		/// <summary>
		/// 点灯し終わる時間
		/// </summary>
		private static readonly float ChangeLightEnd = 6f;

		/// <summary>
		/// ライブ開始前のペンライト点灯速度
		/// </summary>
		private static readonly float BeforeLiveSpeed = 0.05f;

		/// <summary>
		/// アニメーションの分割数
		/// </summary>
		private static readonly int AnimationSplitCount = 32;


		/// <summary>
		/// ペンライトアニメーターで使用するマテリアル
		/// </summary>
		[SerializeField]
		private Material material;

		/// <summary>
		/// ペンライトアニメーターで使用するメッシュレンダラー
		/// </summary>
		[SerializeField]
		private MeshRenderer meshRenderer;

		/// <summary>
		/// ペンライトのモーションなどの情報を管理しているデータ
		/// </summary>
		[SerializeField]
		private CyalumeModel cyalumeModel;

		/// <summary>
		/// One colour per idol; AssignColorToMesh looks these up by lower-case idol name.
		/// </summary>
		[SerializeField]
		private ColorTable colorTable;

		[System.Serializable]
		private class ColorTable
		{
			public Color Otoya;
			public Color Masato;
			public Color Natsuki;
			public Color Tokiya;
			public Color Ren;
			public Color Syo;
			public Color Cecil;
			public Color Reiji;
			public Color Ranmaru;
			public Color Ai;
			public Color Camus;
		}

		/// <summary>
		/// アニメーションの値を事前に作っておくデータを保持する配列
		/// </summary>
		private Vector4[][] animationAngles;

		/// <summary>
		/// 明るくなる時間を変化させるのに使用するもの
		/// </summary>
		[SerializeField]
		private AnimationCurve turnOnCurve;

		/// <summary>
		/// 再生速度
		/// </summary>
		private float speed = 1f;

		/// <summary>
		/// 楽曲に合わせて拍数
		/// </summary>
		private int beatPerMotion = 2;

		/// <summary>
		/// 再生時間
		/// </summary>
		private float time;

		/// <summary>
		/// 再生時間のオフセット（ミリ秒）
		/// </summary>
		[SerializeField]
		private int offset;

		/// <summary>
		/// ライトのオン / オフを調整する値
		/// </summary>
		private float activeLightTime;

		/// <summary>
		/// ライトのオン / オフを切り替える速度
		/// </summary>
		private float lightChangeSpeed;

		/// <summary>
		/// ビートに同期しているかどうか
		/// </summary>
		private bool isSyncedWithBeat;

		/// <summary>
		/// 再生を中止するかどうかの値
		/// </summary>
		private float pauseTimeScale;


		public SoundManager SoundManager { get; set; }

		/// <summary>
		/// モーションを変える関数のラッパー
		/// </summary>
		public void PlayBeforeLiveMotion()
		{
			material.SetFloat("_ActiveLight", 0);
			this.SetMotion(1, 2f, 1f, new Vector4(0, -0.6f, 0, 0));
			this.lightChangeSpeed = 1;
			this.isSyncedWithBeat = false;
		}

		public void PlayDuringLiveNormalMotion(int beatPerMotion)
		{
			// The switch waits for the next beat, so the normal motion and beat sync start on a
			// beat with time reset to 0; beatPerMotion below is set at once.
			SingletonMonoBehaviour<Sound>.Instance.BeatSyncInstance.AddOnBeatOnce(beat => {
				this.SetMotion(0, this.speed, 0.15f, new Vector4(0, -1f, 0, 0));
				this.isSyncedWithBeat = true;
				this.time = 0;
			}, 0);
			this.lightChangeSpeed = 1;
			this.beatPerMotion = beatPerMotion;
		}

		public void PlayLiveFailMotion()
		{
			this.SetMotion(2, 0.05f, 1f, new Vector4(0, -0.6f, 0, 0));
			this.lightChangeSpeed = 1;
			this.isSyncedWithBeat = false;
		}

		public void PlayLiveClearMotion()
		{
			this.SetMotion(1, 2f, 1f, new Vector4(0, -0.6f, 0, 0));
			this.isSyncedWithBeat = false;
		}

		/// <summary>
		/// シークバーなどで飛ばした時に、再生時間を変更する関数
		/// </summary>
		public void SetSeekTime(float seekTime)
		{
			this.time = Time.time - seekTime;
		}

		/// <summary>
		/// ペンライトの動きをセットする関数
		/// </summary>
		public void SetMotion(int type, float speed, float randomDelay, Vector4 centerPosition)
		{
			this.speed = speed;
			// type indexes CyalumeMotions in the order of the model asset, so it must be below
			// their count.
			this.material.SetVectorArray("_AnimationAngles", this.animationAngles[type]);
			this.material.SetFloat("_Delay", randomDelay);
			this.material.SetVector("_Center", centerPosition);
		}

		/// <summary>
		/// 再生速度を変化させる関数のラッパー
		/// </summary>
		public void SetSpeed(float speed)
		{
			this.speed = speed;
		}

		/// <summary>
		/// 再生を停止する関数
		/// </summary>
		public void Pause()
		{
			// A zero scale freezes both the motion time and the light ramp in Update and makes
			// OnBeat return early.
			this.pauseTimeScale = 0f;
		}

		/// <summary>
		/// 再生を再開する関数
		/// </summary>
		public void Resume()
		{
			this.pauseTimeScale = 1f;
		}

		/// <summary>
		/// Beatにあわせて呼ばれる関数
		/// </summary>
		public void OnBeat(Sound.Beat beat)
		{
			if (!this.isSyncedWithBeat) {
				return;
			}

			if (this.beatPerMotion == 0) {
				return;
			}

			if (this.pauseTimeScale == 0) {
				return;
			}

			// タイミングのズレがあったらタイムを修正
			float currentBeat = Mathf.Round(this.time * this.beatPerMotion) / this.beatPerMotion;
			this.time = currentBeat;

			// speedを修正
			if (beat.Length != 0) {
				// Speed is set so one motion cycle (time 0 to 1) spans beatPerMotion beats: a 500
				// ms beat and 2 beats give 1 / 2 / 0.5 = 1 cycle per second; a zero length keeps
				// the current speed.
				float tmpBeatLengthSec = beat.Length / 1000f;
				float changedSpeed = 1f / this.beatPerMotion / tmpBeatLengthSec;
				this.speed = changedSpeed;
			}
		}

		private void Awake()
		{
			// The renderer uses this material, so the SetFloat and SetVector calls made on it
			// later reach the lights.
			this.meshRenderer.material = this.material;

			// The angle tables must exist before any SetMotion call.
			this.CreateAnimationValue();
			this.AssignColorToMesh();

			// The serialized offset is replaced by the live data value, which Update reads as
			// milliseconds.
			this.offset = LiveLogicDM.GetCyalumeOffset();
			this.pauseTimeScale = 1f;
		}

		// 演出用の値を予めここで作っている
		private void CreateAnimationValue()
		{
			this.animationAngles = new Vector4[this.cyalumeModel.CyalumeMotions.Length][];
			for (int i = 0; i < this.cyalumeModel.CyalumeMotions.Length; i++) {
				CyalumeModel.CyalumeMotion cyalumeMotion = this.cyalumeModel.CyalumeMotions[i];
				this.animationAngles[i] = new Vector4[AnimationSplitCount];
				for (int j = 0; j < AnimationSplitCount; j++) {
					// Dividing by 31 spreads the 32 samples over 0 to 1 inclusive, so j = 0 reads
					// the start of the curve and j = 31 its end.
					float x = cyalumeMotion.X.Evaluate(j / (AnimationSplitCount - 1f));
					float y = cyalumeMotion.Y.Evaluate(j / (AnimationSplitCount - 1f));
					float z = cyalumeMotion.Z.Evaluate(j / (AnimationSplitCount - 1f));
					this.animationAngles[i][j] = new Vector4(x, y, z);
				}
			}
		}

		// ライブで演奏するユニットとそのユニットに含まれるアイドル達のカラーを割合が等しくなるように分散させメッシュにアタッチする
		private void AssignColorToMesh()
		{
			// XOR with true flips isEnabled on every group, so deck and music colours alternate.
			bool switcher = true;

			Dictionary<string, Color> idolColor = new Dictionary<string, Color> {
				{ "otoya", this.colorTable.Otoya },
				{ "masato", this.colorTable.Masato },
				{ "natsuki", this.colorTable.Natsuki },
				{ "tokiya", this.colorTable.Tokiya },
				{ "ren", this.colorTable.Ren },
				{ "syo", this.colorTable.Syo },
				{ "cecil", this.colorTable.Cecil },
				{ "reiji", this.colorTable.Reiji },
				{ "ranmaru", this.colorTable.Ranmaru },
				{ "ai", this.colorTable.Ai },
				{ "camus", this.colorTable.Camus },
			};

			var deckIdolNames = LiveLogicDM.DeckIdolNames;
			var musicIdolNames = LiveLogicDM.MusicIdolNames;

			// Every deck and music idol name must be a key of idolColor, or the lookup throws.
			Color[] deckColors = new Color[deckIdolNames.Length];
			for (int i = 0; i < deckColors.Length; i++) {
				string idolName = deckIdolNames[i];
				deckColors[i] = idolColor[idolName];
			}

			Color[] musicColors = new Color[musicIdolNames.Length];
			for (int i = 0; i < musicColors.Length; i++) {
				string idolName = musicIdolNames[i];
				musicColors[i] = idolColor[idolName];
			}

			Mesh coneMesh = this.meshRenderer.GetComponent<MeshFilter>().mesh;
			int vertices = coneMesh.vertices.Length;
			Color[] coneMeshColor = new Color[vertices];
			bool isEnabled = true;
			int deckLoopIndex = 0;
			int musicLoopIndex = 0;
			// Each group of four vertices gets one colour; with 16 vertices the groups take deck
			// colour 0, music colour 0, deck colour 1, music colour 1, each list cycling by
			// modulo.
			for (int i = 0; i < vertices; i += 4) {

				Color color = Color.white;
				if (isEnabled) {
					color = deckColors[deckLoopIndex];
					deckLoopIndex = (deckLoopIndex + 1) % deckColors.Length;
				} else {
					color = musicColors[musicLoopIndex];
					musicLoopIndex = (musicLoopIndex + 1) % musicColors.Length;
				}
				// Each group gets its own random alpha between 0 and 1.
				color.a = Random.Range(0, 1f);

				coneMeshColor[i    ] = color;
				coneMeshColor[i + 1] = color;
				coneMeshColor[i + 2] = color;
				coneMeshColor[i + 3] = color;

				isEnabled = isEnabled ^ switcher;
			}

			coneMesh.colors = coneMeshColor;
		}

		private void Update()
		{
			// オフセット（秒）
			float offsetSeconds = this.offset / 1000f;

			// 再生時間を更新
			float elapsedTime = Time.deltaTime * this.pauseTimeScale;
			this.time += elapsedTime * this.speed;

			// 再生時間をモーションの再生時間(0 ~ 1)に収める
			float motionTime = Mathf.Repeat((this.time + offsetSeconds), 1);
			// "_AnimationTime" の値を渡している
			this.material.SetFloat("_AnimationTime", motionTime);

			// ライトのオン/オフを更新
			this.activeLightTime += elapsedTime * this.lightChangeSpeed;
			// The lights ramp from 0 at 2 seconds of activeLightTime to 1 at 6 seconds; at 4
			// seconds InverseLerp gives 0.5, which turnOnCurve then reshapes.
			float activeLight = Mathf.InverseLerp(ChangeLightBegin, ChangeLightEnd, this.activeLightTime);
			activeLight = Mathf.Clamp01(activeLight);
			activeLight = this.turnOnCurve.Evaluate(activeLight);
			this.material.SetFloat("_ActiveLight", activeLight);
		}
	}
}
