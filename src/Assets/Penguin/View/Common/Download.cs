/*
 * Runs one shared download screen on the semifront canvas through static fields: Show creates it
 * on first use, and Hide stops its BGM and destroys it. Show picks a mode. Tips mode shows a tips
 * prefab. Title mode shows an idol list, starts the loading BGM, and lets the user open idol
 * profiles, step through them with buttons or horizontal swipes, and tap to play voices.
 * ProgressObject turns a package download operation into a gauge target and percentage text. It
 * advances by Time.deltaTime, so it expects a call every frame. SetProgress passes its values to
 * the view, and OnUpdate eases the gauge toward that target.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Jigbox.Components;
using Jackpot;
using Penguin.Extends;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Loader;

namespace Penguin.View.Common
{
	public class Download : ViewBase
	{
		/// <summary>
		/// Holds download progress between frames, so the gauge target can rise gradually instead
		/// of jumping.
		/// </summary>
		public class ProgressObject
		{
			private int progressValue;
			private int remainingMinute;
			private float gaugeDestValue;
			private float prevProgress;
			private int frameCount;
			private static readonly float Epsilon = 0.0000001f;
			private static readonly int FrameFrequency = 60;

			public ProgressObject()
			{
				progressValue = 0;
				remainingMinute = -1;
				gaugeDestValue = 0f;
			}

			public float GaugeDestValue { get { return gaugeDestValue; } }
			public string Text { get { return LocaleDM.GetText("common", "ui_View_Common_Loading_Download_2", progressValue); } }

			/// <summary>
			/// While the downloader runs, its 0..1 progress maps onto 8..95. For example, 0.5 gives
			/// 8 + 87 * 0.5 = 51.5, which shows as text 51 and sets a target of 0.515. A negative
			/// progress returns early and leaves every value unchanged. In any other state, the
			/// enum's integer value is used directly as the percentage.
			/// </summary>
			public void Update(PackageManager.DownloadPackageOperation operation)
			{
				var state = operation.State;

				float value;

				if (state == PackageManager.DownloadPackageOperation.Status.DownloaderRun)
				{
					const int min = 8, max = 95;

					var downloaderProgress = operation.DownloaderProgress;
					if (downloaderProgress < 0)
					{
						return;
					}
					value = min + (max - min) * downloaderProgress;

					progressValue = (int)value; // 表示を補正
					if (progressValue < min)
					{
						progressValue = min;
						value = min;
					}
					else if (progressValue >= max)
					{
						// Text is capped at 94 while the gauge may reach 95. A progress of 1.0
						// gives 95, which shows as 94, so 100 appears only after Finish.
						progressValue = max - 1;
						value = max;
					}

					UpdateRemainingTime(operation.DownloaderProgress);
				}
				else
				{
					progressValue = (int)state;
					value = progressValue;

					remainingMinute = (int)state < 8 ? -1 : 1;
				}

				var speed = 2f;
				// The target may rise by at most 2 per second. At 60 fps that is about 0.033 per
				// frame. A lower value applies at once, because Min takes it directly.
				gaugeDestValue = Mathf.Min(gaugeDestValue + speed * Time.deltaTime, value * 0.01f);
			}

			/// <summary>
			/// Jumps straight to complete, skipping the rate limit in Update.
			/// </summary>
			public void Finish()
			{
				progressValue = 100;
				remainingMinute = 0;
				gaugeDestValue = 1f;
			}

			private void UpdateRemainingTime(float currentProgress)
			{
				frameCount = (frameCount + 1) % FrameFrequency;
				if (frameCount % FrameFrequency > 0)
				{
					return;
				}

				var diff = currentProgress - prevProgress;
				if (diff <= Epsilon)
				{
					prevProgress = currentProgress;
					remainingMinute = -1;
					return;
				}

				var diffProgress = 1.0f - currentProgress;
				var remainingTime = (diffProgress / diff) * FrameFrequency;

				remainingMinute = (int)(remainingTime / 3600);
				remainingMinute += 1;   // 常に繰り上げとする

				prevProgress = currentProgress;
			}
		}

		/// <summary>
		/// Records the pointer position and time at the press, so the release can be judged against
		/// them.
		/// </summary>
		private class Swipe
		{
			private Vector3 startPosition;
			private float startTime;

			public Swipe()
			{
				startPosition = Input.mousePosition;
				startTime = Time.time;
			}

			/// <summary>
			/// A release counts as a swipe only if it is more horizontal than vertical and took
			/// less time than 0.1 s per inch of horizontal travel. At 326 dpi, a 326 px drag must
			/// finish within 0.1 s. The result is +1 when the pointer moved left, -1 when it moved
			/// right, and 0 otherwise.
			/// </summary>
			public int MovedDir
			{
				get
				{
					var diff = startPosition - Input.mousePosition;

					var recognitionTime = Time.time - startTime;
					var recognitionPosition = Mathf.Abs(diff.x) / Screen.dpi * 0.1f;

					var isSwipe = (recognitionTime < recognitionPosition) && Mathf.Abs(diff.x) > Mathf.Abs(diff.y);
					if (isSwipe)
					{
						return (int)Mathf.Sign(diff.x);
					}

					return 0;
				}
			}
		}

		public enum Type
		{
			Title,
			Tips,
		}

		/// <summary>
		/// OnUpdate closes half of the remaining gap to the target each frame.
		/// </summary>
		private static readonly float GaugeSmoothnessRatio = 0.5f;
		private static readonly float PlaybackIntervalVoiceAtIdolList = 5;
		private static readonly float PlaybackIntervalVoiceAtIdolDetail = 5;

		private static readonly int IdolNum = 11;
		private static readonly float BgmStartTimeOffset = 0.75f;
		private static readonly float BgmStartProgressThreshold = 0.25f;
		/// <summary>
		/// uint.MaxValue means no BGM is playing. Hide stops playback only when an id is stored.
		/// </summary>
		private static uint bgmPlaybackId = uint.MaxValue;

		/// <summary>
		/// The single shared instance. Show creates it and Hide destroys it and clears this field.
		/// </summary>
		private static Download download;
		private static IScheduler bgmTask;

		[SerializeField] private GameObject idolListObj = null;
		[SerializeField] private SimpleButton idolButton = null;

		[SerializeField] private GameObject idolDetailObj = null;
		[SerializeField] private GameObject tipsPrefab = null;
		private GameObject tipsObj;

		[SerializeField] private SimpleButton leftButton = null;
		[SerializeField] private SimpleButton rightButton = null;
		[SerializeField] private SimpleButton backButton = null;
		[SerializeField] private SimpleButton idolDetailButton = null;
		[SerializeField] private RawImage idol = null;
		[SerializeField] private TextAsset[] idolTextureBytes = null;

		[SerializeField] private GaugeImage progressGauge = null;
		[SerializeField] private LocalizedText progressText = null;


		[SerializeField] private LocalizedText[] idolDetailText = null;
		[SerializeField] private LocalizedText profileText = null;


		private float progressGaugeDestValue;
		private int currentIndex;
		private Swipe swipe;
		private int voiceCount = 0;
		private Texture2D idolTexture;


		/// <summary>
		/// Reuses an existing instance. Every call resets the panels through SetActiveType.
		/// </summary>
		public static Download Show(Download.Type type = Download.Type.Title)
		{
			if (download == null)
			{
				CreateDownloadObject();
			}
			download.SetActiveType(type);
			return download;
		}

		/// <summary>
		/// Each step checks its own state, so Hide does nothing harmful when no screen is shown.
		/// </summary>
		public static void Hide()
		{
			if (bgmTask != null)
			{
				bgmTask.Finish();
				bgmTask = null;
			}
			if (bgmPlaybackId != uint.MaxValue)
			{
				SingletonMonoBehaviour<Sound>.Instance.Stop(bgmPlaybackId);
				bgmPlaybackId = uint.MaxValue;
			}

			if (download != null)
			{
				Destroy(download.gameObject);
				download = null;
			}
		}

		/// <summary>
		/// Sets only the target value. OnUpdate animates the gauge toward it.
		/// </summary>
		public void SetProgress(ProgressObject progress)
		{
			progressGaugeDestValue = Mathf.Clamp01(progress.GaugeDestValue);
			progressText.text = progress.Text;
		}

		/// <summary>
		/// The percentage is truncated, not rounded. For example, 0.456 appends "45%" to txt.
		/// </summary>
		public void SetProgress(float vaule, string txt)
		{
			progressGauge.Value = vaule;
			progressText.text = txt + (int)(vaule * 100) + "%";
		}


		protected override void OnAwake()
		{
			idolListObj.SetActive(false);
			idolDetailObj.SetActive(false);

			idolButton.AddEvent(InputEventType.OnClick, () =>
			{
				// The screen width is split into IdolNum equal columns. With a width of 1100, x =
				// 250 gives floor(250 / 1100 * 11) = 2.
				var index = Mathf.FloorToInt(Input.mousePosition.x / Screen.width * IdolNum);
				currentIndex = index;
				ShowIdolDetail(index);
				SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetIdolCardSelectCue());
			});

			backButton.AddEvent(InputEventType.OnClick, ShowIdolList);

			rightButton.AddEvent(InputEventType.OnClick, () =>
			{
				currentIndex = (currentIndex + 1) % IdolNum;
				ShowIdolDetail(currentIndex);
				SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetCursorSelectCue());
			});

			leftButton.AddEvent(InputEventType.OnClick, () =>
			{
				// Adding IdolNum before the modulo keeps the index non-negative, so moving left
				// from 0 wraps to 10.
				currentIndex = (currentIndex + IdolNum - 1) % IdolNum;
				ShowIdolDetail(currentIndex);
				SingletonMonoBehaviour<Sound>.Instance.Play(TitleDM.GetCursorSelectCue());
			});

			idolDetailButton.AddEvent(InputEventType.OnClick, () =>
			{
				PlayVoiceOfCurrentIdol();
			});
		}

		/// <summary>
		/// The gap halves each frame, for example 0, 0.4, 0.6, 0.7 toward a target of 0.8. Halving
		/// never quite reaches 1, so a full target is snapped to directly.
		/// </summary>
		protected override void OnUpdate()
		{
			var diff = progressGaugeDestValue - progressGauge.Value;
			progressGauge.Value += diff * GaugeSmoothnessRatio;

			if (progressGaugeDestValue >= 1f)
			{
				progressGauge.Value = progressGaugeDestValue;
			}

			InputSwipe();
		}


		protected override void OnFinish()
		{
			if (tipsObj != null)
			{
				Destroy(tipsObj);
			}
		}


		/// <summary>
		/// LoadingDM profiles are looked up by a 1-based number, so the index is offset by one.
		/// </summary>
		protected void ShowIdolDetail(int index)
		{
			idolListObj.SetActive(false);
			idolDetailObj.SetActive(true);
			backButton.transform.parent.gameObject.SetActive(true);

			var profile = LoadingDM.GetIdolProfile(index + 1);

			// iOS14のアプリをSEとして起動すると、この部分でエラー検知のテクスチャが挟まれることがある。エラーが出ない状態を検出するまでリトライする
			if (idolTexture == null)
			{
				// One texture is created and reused across idols. LoadImage replaces its contents
				// on each load.
				idolTexture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
			}
			// Indexes past the end of the byte array fall back to the last texture.
			var idolTextrueByte = idolTextureBytes[Mathf.Min(index, idolTextureBytes.Length - 1)];
			// A failed load or an 8x8 result counts as bad. After three bad tries, the last result
			// is shown anyway.
			for (var i = 0; i < 3; i++)
			{
				var result = idolTexture.LoadImage(idolTextrueByte.bytes);
				if (!result)
				{
					continue;
				}
				if ((idolTexture.width == 8) && (idolTexture.height == 8))
				{
					continue;
				}
				break;
			}

			idol.texture = idolTexture;

			// idolDetailText must hold at least ten entries, in exactly this field order.
			idolDetailText[0].text = profile.Name;
			idolDetailText[1].text = profile.CharactorVoiceActor;
			idolDetailText[2].text = profile.Height;
			idolDetailText[3].text = profile.Weight;
			idolDetailText[4].text = profile.BloodType;
			idolDetailText[5].text = profile.Birthday;
			idolDetailText[6].text = profile.Constellation;
			idolDetailText[7].text = profile.Instruments;
			idolDetailText[8].text = profile.Hobby;
			idolDetailText[9].text = profile.Hometown;

			profileText.text = profile.Description;
		}

		private static void CreateDownloadObject()
		{
			var canvas = SingletonMonoBehaviour<View.Common.Canvas.SemifrontCanvas>.Instance.Canvas;
			var obj = AssetLoader.Load<GameObject>(AssetPath.DownloadPrefabPath);
			var instance = Instantiate(obj);
			instance.transform.SetParent(canvas.transform, false);

			download = instance.GetComponent<Download>();
		}

		/// <summary>
		/// Clears both panels and the tips before applying the new mode. Any unknown value falls
		/// back to title mode.
		/// </summary>
		private void SetActiveType(Download.Type type)
		{
			idolListObj.SetActive(false);
			idolDetailObj.SetActive(false);
			HideTips();

			switch (type)
			{
				case Download.Type.Tips:
					ShowTips();
					break;
				case Download.Type.Title:
				default:
					ShowIdolList();
					bgmPlaybackId = SingletonMonoBehaviour<Sound>.Instance.Play(LoadingDM.GetBgmCue());
					break;
			}
		}

		/// <summary>
		/// The tips object is instantiated only once and reused afterwards. It is moved to the last
		/// sibling so it draws above the other panels.
		/// </summary>
		private void ShowTips()
		{
			if (tipsObj == null)
			{
				tipsObj = Instantiate(tipsPrefab);
				tipsObj.transform.SetParent(download.transform, false);
				tipsObj.transform.SetAsLastSibling();
			}
			tipsObj.SetActive(true);
		}

		private void HideTips()
		{
			if (tipsObj != null)
			{
				tipsObj.SetActive(false);
			}
		}


		private void ShowIdolList()
		{
			idolListObj.SetActive(true);
			idolDetailObj.SetActive(false);
			// The back button is shown and hidden through its parent object.
			backButton.transform.parent.gameObject.SetActive(false);
		}


		/// <summary>
		/// A press creates a new Swipe. A release is judged only while the detail panel is visible.
		/// </summary>
		private void InputSwipe()
		{
			if (Input.GetMouseButtonDown(0))
			{
				swipe = new Swipe();
			}

			if (Input.GetMouseButtonUp(0) && idolDetailObj.activeSelf)
			{
				var dir = swipe.MovedDir;
				if (dir != 0)
				{
					// A leftward drag (+1) moves to the next idol, and the index wraps in both
					// directions.
					currentIndex = (currentIndex + IdolNum + dir) % IdolNum;
					ShowIdolDetail(currentIndex);
				}
			}
		}

		private void PlayVoiceOfCurrentIdol()
		{
			// voiceを停止させて再生する。他の再生状態に影響されず鳴らす
			SingletonMonoBehaviour<Sound>.Instance.Stop(SoundCategory.Vox);
			SingletonMonoBehaviour<Sound>.Instance.Play(LoadingDM.GetDownloadIdolVoice(currentIndex, voiceCount));
			// voiceCount increases on every tap and is passed with the idol index when choosing
			// the voice.
			voiceCount++;
		}

	}
}
