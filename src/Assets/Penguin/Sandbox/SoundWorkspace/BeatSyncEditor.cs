/*
 * Records beat timestamps while a sound plays and edits them as a list of cell objects under a
 * scroll view. StartRecording supplies the playback id and cue name; each Return press in Update
 * adds a cell stamped with the audio-synced time, and each new cell closes the previous cell's
 * length. Cells selected with their toggles can be merged by Compress into one cell. Save writes
 * one tab-separated line per cell. Child order in the scroll content is the beat order, and
 * beatDataCount tracks how many beats have been numbered.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.Sandbox.SoundWorkspace
{
	public class BeatSyncEditor : MonoBehaviour
	{
		[SerializeField] private GameObject cellPrefab = null;
		[SerializeField] private Scrollbar scrollBar = null;

		[SerializeField] private Text musicTimeView = null;

		private ScrollRect beatScroll;

		private int beatDataCount;
		/// <summary>
		/// Zero means not recording; Update and AddNewCell read no audio time while it is zero.
		/// </summary>
		private uint curPlaybackId;
		private string cueName;

		private BeatSyncEditorCell lastCell;

		private void Awake()
		{
			beatScroll = GetComponent<ScrollRect>();
		}

		private void Update()
		{
			if (curPlaybackId != 0)
			{
				int time = Sound.Instance.GetTimeSyncedWithAudio(curPlaybackId);
				musicTimeView.text = "Time:" + time.ToString();
			}

			if (Input.GetKeyDown(KeyCode.Return))
			{
				AddNewCell();
			}

			// The newest cell's length grows every frame, so it shows the time since its beat
			// until the next beat is added.
			if (lastCell != null
			    && curPlaybackId != 0)
			{
				int time = Sound.Instance.GetTimeSyncedWithAudio(curPlaybackId);
				lastCell.TimeMsecLength = time - lastCell.TimeMsec;
			}

			// Runs every frame, so a range of checked cells is filled in as soon as the user ticks
			// its ends.
			UpdateToggleState();
		}

		public void Reset()
		{
			// 子供をすべて破棄する
			RectTransform content = beatScroll.content;
			int childCount = content.transform.childCount;
			// Destroy takes effect at the end of the frame, so child indices stay valid throughout
			// this loop.
			for (int i = 0; i < childCount; i++)
			{
				GameObject child = beatScroll.content.transform.GetChild(i).gameObject;
				Destroy(child);
			}

			beatDataCount = 0;
			cueName = null;
			lastCell = null;
		}

		public void StartRecording(uint playbackId, string cueName)
		{
			curPlaybackId = playbackId;
			this.cueName = cueName;
		}

		public void Compress()
		{
			RectTransform content = beatScroll.content;
			int childCount = content.transform.childCount;

			// 上から順に見ていって最初にチェックがかかっているセルを探す
			int from = 0;
			BeatSyncEditorCell fromCell = null;
			for (int i = 0; i < childCount; i++)
			{
				GameObject child = content.transform.GetChild(i).gameObject;
				BeatSyncEditorCell cell = child.GetComponent<BeatSyncEditorCell>();
				if (cell.CompressToggle)
				{
					from = i;
					fromCell = cell;
					break;
				}
			}

			// 下から順に見ていって最初にチェックがかかっているセルを探す
			int to = 0;
			BeatSyncEditorCell toCell = null;
			for (int i = childCount - 1; i >= 0; i--)
			{
				GameObject child = content.transform.GetChild(i).gameObject;
				BeatSyncEditorCell cell = child.GetComponent<BeatSyncEditorCell>();
				if (cell.CompressToggle)
				{
					to = i;
					toCell = cell;
					break;
				}
			}

			// 選択範囲が1セル以下ならリターン
			if (from == to) return;

			// 新しいセルの初期値を計算する
			int newBeatTime = fromCell.TimeMsec;
			int newBeatCount = 0;
			int newBeatOrder = fromCell.BeatOrder;
			int newTimeLength = 0;

			// 拍数はfrom-to間の拍数の総数
			for (int i = from; i <= to; i++)
			{
				GameObject child = content.transform.GetChild(i).gameObject;
				BeatSyncEditorCell cell = child.GetComponent<BeatSyncEditorCell>();
				newBeatCount += cell.BeatCount;
				// Lengths are weighted by beat count, e.g. lengths 500 (1 beat) and 480 (2 beats)
				// give (500 + 960) / 3 = 486 after integer division.
				newTimeLength += cell.TimeMsecLength * cell.BeatCount;
			}
			// 拍数で重み付けした長さの合計を拍数の総数で割って平均を取る
			newTimeLength /= newBeatCount;

			// 作成済みのセルを元に新しく生成して用意したセルにパラメータ代入
			GameObject newCompressInstance = Instantiate(cellPrefab);
			BeatSyncEditorCell newCell = newCompressInstance.GetComponent<BeatSyncEditorCell>();
			newCell.TimeMsec = newBeatTime;
			newCell.BeatCount = newBeatCount;
			newCell.BeatOrder = newBeatOrder;
			newCell.TimeMsecLength = newTimeLength;

			// toの下にできたdepthの差だけ下の拍の順番を更新
			for (int i = to + 1; i < childCount; i++)
			{
				GameObject child = content.transform.GetChild(i).gameObject;
				BeatSyncEditorCell cell = child.GetComponent<BeatSyncEditorCell>();
				int depth = i - to;
				cell.BeatOrder = newBeatOrder + depth; // fromの順番 + depth
			}

			// from-to間のインスタンスを削除
			for (int i = from; i <= to; i++)
			{
				GameObject child = content.transform.GetChild(i).gameObject;
				Destroy(child);
			}

			// 最後にセルを追加して、fromの位置に合わせる
			newCompressInstance.transform.SetParent(beatScroll.content, false);
			newCompressInstance.transform.SetSiblingIndex(newBeatOrder);

			// The to - from + 1 merged cells become one, so the count drops by to - from.
			beatDataCount -= to - from;
		}

		public void CheckOffAll()
		{
			RectTransform content = beatScroll.content;
			int childCount = content.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				GameObject child = content.transform.GetChild(i).gameObject;
				BeatSyncEditorCell cell = child.GetComponent<BeatSyncEditorCell>();
				cell.CompressToggle = false;
			}
		}

		public void Save()
		{
			// A cue name is only set by StartRecording, so nothing is saved before a recording
			// starts.
			if (cueName == null)
			{
				PeLogger.Error("拍データがありません");
				return;
			}

			RectTransform content = beatScroll.content;
			int childCount = content.transform.childCount;
			if (childCount == 0)
			{
				PeLogger.Error("拍データがありません");
				return;
			}

			// The file is named after the cue and overwritten, not appended to.
			StreamWriter writer = new StreamWriter(SavePath + cueName + ".tsv", false);

			for (int i = 0; i < childCount; i++)
			{
				GameObject child = content.transform.GetChild(i).gameObject;
				BeatSyncEditorCell cell = child.GetComponent<BeatSyncEditorCell>();
				int musicTimeMsec = cell.TimeMsec;
				int beatCount = cell.BeatCount;

				// Only start time and beat count are written; TimeMsecLength is not saved.
				string save = $"{cueName}\t{musicTimeMsec}\t{beatCount}";
				writer.WriteLine(save);
			}

			writer.Close();
		}

		private void AddNewCell()
		{
			if(curPlaybackId == 0) return;
			
			int time = Sound.Instance.GetTimeSyncedWithAudio(curPlaybackId);

			GameObject newInstance = Instantiate(cellPrefab);
			newInstance.transform.SetParent(beatScroll.content, false);
			BeatSyncEditorCell cell = newInstance.GetComponent<BeatSyncEditorCell>();

			cell.TimeMsec = time;
			cell.BeatCount = 1;
			// Beats are numbered in the order they are added, starting at 0 after Reset.
			cell.BeatOrder = beatDataCount;
			cell.TimeMsecLength = 0;

			beatDataCount++;

			if (lastCell != null)
			{
				// The previous cell's length becomes the exact gap to this beat, e.g. beats at
				// 1000 and 1480 give it 480.
				lastCell.TimeMsecLength = time - lastCell.TimeMsec;
			}

			lastCell = cell;

			scrollBar.value = 0;
		}

		private void UpdateToggleState()
		{
			RectTransform content = beatScroll.content;
			int childCount = content.transform.childCount;
			if (childCount == 0) return;

			BeatSyncEditorCell last = content.transform.GetChild(childCount - 1).gameObject
				.GetComponent<BeatSyncEditorCell>();
			// The bottom cell is unchecked every frame, so it can never stay selected for a merge.
			last.CompressToggle = false;

			int from = 0;
			for (int i = 0; i < childCount; i++)
			{
				GameObject child = content.transform.GetChild(i).gameObject;
				BeatSyncEditorCell cell = child.GetComponent<BeatSyncEditorCell>();
				if (cell.CompressToggle)
				{
					from = i;
					break;
				}
			}

			int to = 0;
			for (int i = childCount - 1; i >= 0; i--)
			{
				GameObject child = content.transform.GetChild(i).gameObject;
				BeatSyncEditorCell cell = child.GetComponent<BeatSyncEditorCell>();
				if (cell.CompressToggle)
				{
					to = i;
					break;
				}
			}

			if (from == to) return;

			// Everything between the first and last checked cell is checked, so ticking two cells
			// selects the whole span.
			for (int i = from; i <= to; i++)
			{
				GameObject child = content.transform.GetChild(i).gameObject;
				BeatSyncEditorCell cell = child.GetComponent<BeatSyncEditorCell>();
				cell.CompressToggle = true;
			}
		}

		/// <summary>
		/// Relative path; Save appends the cue name and ".tsv".
		/// </summary>
		private static readonly string SavePath = "Assets/Products/Sandbox/Sound/";
	}
}
