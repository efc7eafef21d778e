/*
 * A list cell for one beat entry. Callers set the four integer properties, and every frame Update
 * copies them into the text labels. CompressToggle reads and writes the cell's Toggle directly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.Sandbox.SoundWorkspace
{
	public class BeatSyncEditorCell : MonoBehaviour
	{
		[SerializeField] private Text beatOrderText = null;
		[SerializeField] private Text timeText = null;
		[SerializeField] private Text timeLengthText = null;
		[SerializeField] private Text beatCountText = null;
		[SerializeField] private Toggle compressToggle = null;

		public int BeatOrder { get; set; }
		public int TimeMsec { get; set; }
		public int TimeMsecLength { get; set; }
		public int BeatCount { get; set; }

		public bool CompressToggle
		{
			get { return compressToggle.isOn; }
			set { compressToggle.isOn = value; }
		}

		private void Update()
		{
			// BeatOrder is zero-based, so a value of 0 is shown as the first entry.
			beatOrderText.text = $"{this.BeatOrder + 1}個目";
			timeText.text = $"楽曲時間:{this.TimeMsec}msec";
			timeLengthText.text = $"拍の長さ:{this.TimeMsecLength}msec";
			beatCountText.text = $"拍の個数:{this.BeatCount}個";
		}
	}
}
