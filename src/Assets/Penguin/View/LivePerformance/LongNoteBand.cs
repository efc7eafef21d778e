/*
 * Draws the band joining a long note's head and tail as a 20-point LineRenderer, with two edge
 * lines, head and tail masks and a particle effect that follow it. Initialize fixes the lane
 * geometry and commands, Activate binds the head note and starts Playing, and BindTail adds the
 * tail later. UpdateTransform runs ProcessHead and ProcessTail, which may switch State or call
 * Deactivate, then recomputes width, points, effect, masks, colour, particles and edges from
 * headPosition and tailPosition. State goes from Standby to Playing to Tapping once the head
 * reaches the capturer, and returns to Standby through Deactivate. StartAttenuating fades width or
 * alpha against the music time read from the player's SoundManager.
 */
using System;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.View;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
	/// <summary>
	/// Band across double long notes
	/// </summary>
	public class LongNoteBand : MonoBehaviour
	{
		/// <summary>
		/// Points are spread evenly from head to tail, so point 0 sits on the head and point 19 on
		/// the tail.
		/// </summary>
		private static readonly int Count = 20;					// 帯を構成する頂点数
		private static readonly string TriggerNameOn = "on";	// 再生エフェクトをオンにするトリガー名
		private static readonly string TriggerNameOff = "off";	// 再生エフェクトをオフにするトリガー名
		/// <summary>
		/// Added to half the tail width for the emitter radius: a tail width of 2 gives a radius of
		/// 2.
		/// </summary>
		private static readonly float EffectEmitterMargin = 1.0f;	// エフェクトの長さ計算にのせる余白

		// 衰退方法の種類
		private enum AttenuationType
		{
			/// <summary>
			/// Only Width and Alpha are checked, so None leaves the band unchanged even while
			/// attenuating.
			/// </summary>
			None  = 0,
			Width = 10,
			Alpha = 20,
		}
		
		// 帯の状態
		public enum LongNoteEffectState
		{
			Standby = 0,
			Playing = 1,
			Tapping = 2
		}
		
		/***********************************
		 * インスペクタ設定
		 * *********************************/
		[SerializeField] private AnimatorController effectPrefab = null;	// エフェクト
		[SerializeField] private Transform headMask = null;				// ヘッド位置のマスク
		[SerializeField] private Transform tailMask = null;				// テール位置のマスク
		  
		[SerializeField] private LineRenderer rightEdge = null;			// 右辺
		[SerializeField] private LineRenderer leftEdge = null;			// 左辺
		/// <summary>
		/// With a head width of 1 and a margin of 0.1, each edge line sits 0.4 from the centre; the
		/// result is clamped at 0.
		/// </summary>
		[SerializeField] private float edgeMargin = 0.0f;				// 帯横幅の左右端から測った辺描画オフセット量。正値で内側に、負値で外側　

		[SerializeField] private Color startColorNormal = Color.white;	// 始部の通常色
		[SerializeField] private Color endColorNormal = Color.white;	// 終部の通常色
		[SerializeField] private Color startColorActive = Color.white;	// 始部のノーツタップ時の色
		[SerializeField] private Color endColorActive = Color.white;	// 終部のノーツタップ時の色
		
		private Vector3 headPosition = Vector3.zero;					// 始部の座標
		private Vector3 tailPosition = Vector3.zero;					// 終部の座標

		/// <summary>
		/// The scale factors size the head and tail masks, while the width factors below size the
		/// band and its edge lines.
		/// </summary>
		[SerializeField] private float headScaleFactor = 1.0f;			// 横幅補正：始部
		[SerializeField] private float tailScaleFactor = 1.0f;			// 横幅補正：終部
		[SerializeField] private float headWidthFactor = 1.0f;			// 長押し帯の横幅補正：始部
		[SerializeField] private float tailWidthFactor = 1.0f;			// 長押し帯の横幅補正：終部
		
		[SerializeField] private AnimationCurve attenuationCurve = null;// 衰退時の補正パラメータ
		[SerializeField] private AttenuationType attenuationType = AttenuationType.None;	// 衰退方法
		
		
		/***********************************
		 * 内部で扱う変数群
		 * *********************************/
		// 帯の再生状態 
		public LongNoteEffectState State { get; private set; } = LongNoteEffectState.Standby;

		private bool isAttenuating = false;				// 衰退モード中であればtrue
		/// <summary>
		/// Compared with player.SoundManager.CurrentMusicTime to work out how far the fade has
		/// progressed.
		/// </summary>
		private int attenuationStartTime = 0;			// 衰退モード開始時のゲーム時刻(ms)
		
		
		private LineRenderer line = null;					// 帯本体のLineRenderer
		private AnimationCurve widthCurve = null;			// 帯本体の幅パラメータ

		private Note headNote = null;						// 現在の始部ノーツ
		private Note tailNote = null;						// 現在の終部ノーツ 
		private Vector3 capturerPos;						// キャプチャラの座標
		private Vector3 spawnPos;							// スポナーの座標
		private float capturerScale;						// キャプチャラの横幅スケール
		private AnimatorController effect = null;			// 長押し帯再生中用のエフェクト
		private ParticleSystem effectParticle = null;		// 長押し帯再生中用のエフェクトが持つパーティクル
		private Player player = null;						// Player参照
		/// <summary>
		/// Unit vector perpendicular to the spawner-to-capturer direction in the XY plane; it is
		/// fixed at Initialize and used to offset the edges and particle ends sideways.
		/// </summary>
		private Vector3 rightVector = new Vector3(0f, 0f, 0f);	// 帯左右端の辺の法線ベクトル
		/// <summary>
		/// False keeps UpdateTransform from doing anything; only Activate sets it and only
		/// Deactivate clears it.
		/// </summary>
		private bool active = false;						// trueの場合、長押し帯の座標更新などを行う
		private NoteCommand headCommand = null;				// HeadのNoteCommand
		private NoteCommand tailCommand = null;				// TailのNoteCommand


		/// <summary>
		/// 帯の初期化処理
		/// </summary>
		/// <param name="player">Playerへの参照</param>
		/// <param name="spawnPos">出現位置</param>
		/// <param name="capturerPos">タップ位置</param>
		/// <param name="capturerScale">キャプチャラ幅スケール</param>
		/// <param name="headCommand">長押し先頭ノーツのコマンド</param>
		/// <param name="tailCommand">長押し最終ノーツのコマンド</param>
		public void Initialize(Player player, Vector3 spawnPos, Vector3 capturerPos, float capturerScale, NoteCommand headCommand, NoteCommand tailCommand)
		{
			this.player = player;
			headNote = null;
			tailNote = null;
			this.spawnPos = spawnPos;
			this.capturerPos = capturerPos;
			this.capturerScale = capturerScale;
			this.headCommand = headCommand;
			this.tailCommand = tailCommand;
			State = LongNoteEffectState.Standby;
			// line is fetched in Awake, so Initialize must run after Awake.
			line.enabled = false;

			// Both helpers read spawnPos and capturerPos, so they must run after those fields are
			// assigned above.
			InitializeEffectRotation();
			CalclateRightVector();
		}

		/// <summary>
		/// 帯を表示状態に設定する
		/// </summary>
		/// <param name="headNote">初期登録する始部ノーツ</param>
		public void Activate(Note headNote)
		{
			// headNote is set before InitPosition, and the "on" trigger fires after the band is
			// placed at the spawner.
			this.headNote = headNote;
			InitPosition();
			line.enabled = true;
			State = LongNoteEffectState.Playing;
			isAttenuating = false;
			active = true;

			effect.SetTrigger(TriggerNameOn);
		}

		/// <summary>
		/// 帯を非表示状態に設定する
		/// </summary>
		public void Deactivate()
		{
			effect.SetTrigger(TriggerNameOff);
			isAttenuating = false;
			State = LongNoteEffectState.Standby;
			headNote = null;
			tailNote = null;
			// Positions are reset and all 20 points collapsed onto spawnPos before the line is
			// hidden, so no stale shape shows on the next Activate.
			InitPosition();
			UpdatePosition();
			line.enabled = false;
			active = false;
			
			headMask.gameObject.SetVisibleRecursively(false);
			tailMask.gameObject.SetVisibleRecursively(false);
		}

		/// <summary>
		/// テールノーツの登録を行う
		/// </summary>
		/// <param name="tailNote">終部ノーツ</param>
		public void BindTail(Note tailNote)
		{
			this.tailNote = tailNote;
		}

		/// <summary>
		/// 衰退処理を開始する
		/// </summary>
		public void StartAttenuating()
		{
			isAttenuating = true;
			// Captures the start of the fade; CalcCurrentAttenuationFactor measures elapsed time
			// from here.
			attenuationStartTime = player.SoundManager.CurrentMusicTime;
		}

		/// <summary>
		/// 衰退処理をキャンセルする
		/// </summary>
		public void StopAttenuatingAndReset()
		{
			// Only the flag is cleared; the start time is overwritten by the next
			// StartAttenuating.
			isAttenuating = false;
		}
		
		/// <summary>
		/// 再生エフェクトを一時停止する
		/// </summary>
		public void PauseEffect()
		{
			EffectUtil.PauseAnimatorAndChildParticles(effect);
		}
		
		/// <summary>
		/// エフェクトの一時停止を解除する
		/// </summary>
		public void ResumeEffect()
		{
			EffectUtil.ResumeAnimatorAndChildParticles(effect);
		}

		/// <summary>
		/// 端点座標を更新し、帯の形状を再計算する
		/// </summary>
		public void UpdateTransform()
		{
			if (!active)
			{
				return;
			}

			// Head runs first because it can switch State to Tapping, or to Standby through
			// Deactivate, and ProcessTail and every later step read State.
			ProcessHead();
			ProcessTail();

			// The band's root follows the head, while the tail mask is moved on its own.
			transform.position = headPosition;
			tailMask.position = tailPosition;
			
			UpdateWidth();	
			UpdatePosition();	
			UpdateEffect();
			UpdateMask();
			UpdateColor();
			UpdateParticle();
			UpdateEdge();
		}


		/*************************************
		 * 内部メソッド群
		 *************************************/
		/// <summary>
		/// 初期化処理
		/// </summary>
		private void Awake()
		{
			line = GetComponent<LineRenderer>();
			line.sortingLayerName = "LiveLongNoteBand";
			rightEdge.sortingLayerName = "LiveLongNoteBand";
			line.sortingOrder = 0;
			rightEdge.sortingOrder = 1;
			widthCurve = line.widthCurve;
			
			// エフェクト設置
			effect = Instantiate(effectPrefab);
			effectParticle = effect.GetComponentInChildren<ParticleSystem>();
			var shape = effectParticle.shape;
			shape.shapeType = ParticleSystemShapeType.ConeVolume;
			shape.radius = 0.0f;
			shape.length = 0.0f;
			shape.angle = 0.0f;
			effectParticle.transform.localRotation = Quaternion.Euler(new Vector3(90f, 90f, 0));

			headMask.gameObject.SetVisibleRecursively(false);
			tailMask.gameObject.SetVisibleRecursively(false);
		}

		/// <summary>
		/// 長押し帯のヘッド部分の計算を行う
		/// </summary>
		private void ProcessHead()
		{
			// In Tapping, headPosition keeps the capturer position set when the state changed.
			if (State == LongNoteEffectState.Tapping)
			{
				// 現在長押し客を叩いている(帯の両方の端と長押し帯の始端はCaptureの位置に配置)
				return;
			}

			if (State == LongNoteEffectState.Standby)
			{
				// 待機中(全ての端点をスポナーの位置に配置)
				headPosition = spawnPos;
				return;
			}
			
			// 終端処理
			if (headNote != null // ヘッドがtapされていなくて消えてる場合があるから動的に判定しなきゃいけないらしい・・・
			    && headNote.CanUnspawn 
			    && player.NoteCommandResults[headCommand].Accuracy >= JudgementAccuary.Miss)
			{
				Deactivate();
				return;
			}
			// Headがキャプチャラの位置に到達している場合
			else if (headNote != null && headNote.CanUnspawn)
			{
				State = LongNoteEffectState.Tapping;
				headPosition = capturerPos;
			}
			// Headがキャプチャラの位置に到達していない場合
			else if (headNote != null)
			{
				// While in Playing with no head note, headPosition keeps its last value.
				headPosition = headNote.transform.position;
			}
		}

		/// <summary>
		/// 長押し帯のテール部分の計算を行う
		/// </summary>
		private void ProcessTail()
		{
			// The tail mask is hidden every call and shown again only while a bound tail note is
			// still approaching.
			tailMask.gameObject.SetActive(false);
			
			// 待機中
			if (State == LongNoteEffectState.Standby)
			{
				tailPosition = spawnPos;
				return;
			}
			
			// 終端処理
			if (player.NoteCommandResults.ContainsKey(tailCommand))
			{
				Deactivate();
				return;
			}

			// IsLongTailが見つかっていない場合
			if (tailNote == null)
			{
				// Before BindTail, the tail end stays at the spawner, so the band stretches from
				// the head back to the spawn point.
				tailPosition = spawnPos;
				return;
			}
			
			// Tailがキャプチャラの位置に到達してる場合					
			if (tailNote.CanUnspawn)
			{
				Deactivate();
			}
			// Tailがtapされていない場合
			else
			{
				tailPosition = tailNote.transform.position;
				tailMask.gameObject.SetActive(true);
			}
			
		}
		
		/// <summary>
		/// 帯の両端の横幅を更新する
		/// </summary>
		private void UpdateWidth()
		{
			if (State == LongNoteEffectState.Standby)
			{
				SetLineWidth(0.0f, 0.0f);
				return;
			}
			
			float head, tail;
			if (State == LongNoteEffectState.Tapping)
			{
				head = capturerScale;
			}
			else
			{
				// Playing relies on headNote being set by Activate. With a head scale of 1.2 and
				// headWidthFactor 0.8, the head width is 0.96, or 0.48 when the fade factor is
				// 0.5.
				head = headNote.GetAppearanceScale().x;
			}

			if (tailNote == null)
			{
				tail = 0.0f;
			}
			else
			{
				// The tail uses the note's local scale here but its appearance scale in UpdateMask
				// and UpdateEdge.
				tail = tailNote.transform.localScale.x;
			}

			// 長押し帯用の補正値を適用
			head *= headWidthFactor;
			tail *= tailWidthFactor;

			// 衰退モード時であれば、さらに補正を掛ける
			if (isAttenuating && attenuationType == AttenuationType.Width)
			{
				float attuateFactor = CalcCurrentAttenuationFactor();
				head *= attuateFactor;
				tail *= attuateFactor;
			}
			
			SetLineWidth(head, tail);
		}
		
		/// <summary>
		/// 帯の色を更新する
		/// </summary>
		private void UpdateColor()
		{
			// 通常色
			Color startColor = startColorNormal;
			Color endColor = endColorNormal;
			if (State == LongNoteEffectState.Tapping)
			{
				// ノーツを叩いた際の色
				startColor = startColorActive;
				endColor = endColorActive;
			}

			// 衰退モード時であれば、さらに補正を掛ける
			if (isAttenuating && attenuationType == AttenuationType.Alpha)
			{
				// For example, an end alpha of 0.8 with a factor of 0.25 becomes 0.2.
				float attuateFactor = CalcCurrentAttenuationFactor();
				startColor.a *= attuateFactor;
				endColor.a *= attuateFactor;
			}
			
			line.SetColors(startColor, endColor);
			line.startColor = startColor;
			line.endColor = endColor;
		}
		
		/// <summary>
		/// 再生エフェクトの位置を更新する
		/// </summary>
		private void UpdateEffect()
		{
			effect.transform.position = headPosition;
		}
		
		/// <summary>
		/// ヘッド部分のマスク(始点を白くする処理)の座標を更新する
		/// </summary>
		private void UpdateMask()
		{
			// In Tapping, or with no head note, the head mask keeps whatever visibility it last
			// had; Deactivate hides it.
			if (headNote != null && State != LongNoteEffectState.Tapping)
			{
				if (LiveLogicDM.ShowTapButton)
				{
					headMask.localScale = headNote.GetAppearanceScale() * headScaleFactor;
					headMask.gameObject.SetVisibleRecursively(true);
				}
				else
				{
					// タップボタン非表示時はヘッドのマスクを表示しない
					headMask.gameObject.SetVisibleRecursively(false);
				}
			}

			if (tailNote != null)
			{
				tailMask.localScale = tailNote.GetAppearanceScale() * tailScaleFactor;
				tailMask.gameObject.SetVisibleRecursively(true);
			}
		}
		

		/// <summary>
		/// 長押し帯の座標を初期化する
		/// </summary>
		private void InitPosition()
		{
			headPosition = tailPosition = spawnPos;
			transform.position = spawnPos;
			effect.transform.position = spawnPos;
		}
		
		/// <summary>
		/// 長押し帯の座標を更新する
		/// </summary>
		private void UpdatePosition()
		{
			line.positionCount = Count;
			
			for (int i = 0; i < Count; i++)
			{
				// For i = 0, t = 0 gives the head; for i = 19, t = 1 gives the tail.
				float t = i / (float)(Count - 1);
				var pos = Vector3.Lerp(headPosition, tailPosition, t);
				line.SetPosition(i, pos);
			}
		}

		/// <summary>
		/// エフェクトの方向を初期化する
		/// </summary>
		private void InitializeEffectRotation()
		{
			var effectVector = capturerPos - spawnPos;
			// For a lane pointing straight down, (0, -1), Atan2(0, 1) is 0, so the rotation
			// matches the default (90, 90, 0) set in Awake.
			float angle = -Mathf.Atan2(effectVector.x, -effectVector.y) * Mathf.Rad2Deg;
			effectParticle.transform.localRotation = Quaternion.Euler(new Vector3(90f + angle, 90f, 0));
		}

		/// <summary>
		/// 衰退中であれば、現在の時刻における衰退補正値を取得する
		/// </summary>
		/// <returns>衰退補正値。衰退中でなければ1.0で固定</returns>
		private float CalcCurrentAttenuationFactor()
		{
			if (!isAttenuating) return 1.0f;
			
			// t starts at 1 and falls to 0 over Constant.LiveLongNoteHoldReleaseRecoverableTime.
			// If that time were 500 and 250 had passed, t would be 0.5; later times clamp to 0,
			// and the curve maps t to the factor.
			var t = 1.0f - Mathf.Clamp01((player.SoundManager.CurrentMusicTime - attenuationStartTime) / (float) Constant.LiveLongNoteHoldReleaseRecoverableTime);
			return attenuationCurve.Evaluate(t);
		}

		/// <summary>
		/// エフェクトのパーティクルパラメータを更新する
		/// </summary>
		private void UpdateParticle()
		{
			var shape = effectParticle.shape;
			
			// 待機中
			if (State == LongNoteEffectState.Standby)
			{
				shape.radius = 0.0f;
				shape.length = 0.0f;
				shape.angle = 0.0f;
				return;
			}

			float startWidth = capturerScale;
			if (headNote != null)
			{
				// Falls back to capturerScale only when no head note is bound, and uses local
				// scale rather than appearance scale.
				startWidth = headNote.transform.localScale.x;
			}
			
			float endWidth = 0.0f;
			if (tailNote != null)
			{
				endWidth = tailNote.transform.localScale.x;
			}

			// エミッターの半径は終端部分の横幅と同じ
			shape.radius = endWidth * 0.5f + EffectEmitterMargin;

			// エミッターの方向(削る方向の逆だね)
			Vector3 dir = capturerPos - spawnPos;
			dir.Normalize();

			// テール側横端
			Vector3 tailEndPoint = tailPosition + rightVector * endWidth * 0.5f;
			
			// ヘッド側横端
			Vector3 headEndPoint = headPosition + rightVector * startWidth * 0.5f;
			
			// 長さの計算
			Vector3 effectVector = headEndPoint - tailEndPoint;
			// The cone length is the distance between the right-side ends of tail and head, so it
			// follows the band's edge, not its centre line.
			var effectLength = effectVector.magnitude;
			shape.length = effectLength;
			
			// 角度の計算(辺は線対称だからテール部を原点として回転すれば良い)
			Vector3 normEffectVector = effectVector;
			normEffectVector.Normalize();

			// Both vectors are unit length, so the cross product's z is the sine of the signed
			// angle between them in the XY plane, giving a cone angle between -90 and 90 degrees.
			// If head and tail ends coincide, Normalize yields zero and the angle is 0.
			var zRozVector3 = Vector3.Cross(dir, normEffectVector);

			float angle = (Mathf.Asin(zRozVector3.z) * Mathf.Rad2Deg);
			shape.angle = angle;

			// 座標更新
			effectParticle.transform.position = tailPosition;
		}
		
		/// <summary>
		/// 帯の左右端の辺の法線ベクトルを計算し、参照を保持しておく
		/// </summary>
		private void CalclateRightVector()
		{
			var direction = capturerPos - spawnPos;
			// Rotates (x, y) by 90 degrees to (-y, x): a downward direction (0, -1) gives (1, 0).
			rightVector = new Vector3(-direction.y, direction.x, 0f);
			rightVector.Normalize();
		}

		/// <summary>
		/// 左右端の辺の座標および形状を更新する
		/// </summary>
		private void UpdateEdge()
		{
			// 始端と終端の横幅計算
			float headWidth = capturerScale;
			// Only Tapping and a bound head apply headWidthFactor; with no head outside Tapping
			// the raw capturerScale is used.
			if (State == LongNoteEffectState.Tapping)
			{
				// 既に叩いている場合はCapturerの幅を使用
				headWidth = capturerScale * headWidthFactor;
			}
			else if (headNote != null)
			{
				headWidth = headNote.GetAppearanceScale().x * headWidthFactor;
			}

			float endWidth = 0.0f;
			if (tailNote != null)
			{
				endWidth = tailNote.GetAppearanceScale().x * tailWidthFactor;
			}

			// 偏差を加味した長押し帯の横幅を計算
			var tailEdgeLength = Mathf.Max(0.0f, endWidth * 0.5f - edgeMargin);
			var headEdgeLength = Mathf.Max(0.0f, headWidth  * 0.5f - edgeMargin);
			
			// 長押し帯の左右端の辺の始端と終端のX,Y座標を計算
			var rightTail = tailPosition + tailEdgeLength * rightVector;
			var leftTail = tailPosition - tailEdgeLength * rightVector;
			var rightHead = headPosition + headEdgeLength * rightVector;
			var leftHead = headPosition - headEdgeLength * rightVector;
			
			// 辺の座標と形状更新
			rightEdge.SetPosition(0, rightTail);
			rightEdge.SetPosition(1, rightHead);
			leftEdge.SetPosition(0, leftTail);
			leftEdge.SetPosition(1, leftHead);
		}

		/// <summary>
		/// 帯幅を設定
		/// </summary>
		private void SetLineWidth(float startWidth, float endWidth)
		{
			// The curve values are divided by widthMultiplier so the rendered width equals the
			// requested one: a multiplier of 0.5 and a width of 1 give a key of 2.
			line.widthCurve = AnimationCurve.Linear(0.0f, startWidth / line.widthMultiplier, 1.0f, endWidth / line.widthMultiplier);
		}
	}
}
