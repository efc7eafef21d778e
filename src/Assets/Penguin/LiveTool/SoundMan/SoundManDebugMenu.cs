/*
 * Adds tool-specific rows to the live performance debug menu, drawn with Unity's immediate-mode
 * GUILayout each time CustomDebug runs. The rows appear in the order listed in CustomDebug, mixing
 * inherited base rows with local ones. Sliders write straight back into static settings on SoundDM
 * and SoundManDM, so a change applies as soon as the GUI pass runs. Labels then show the resulting
 * values.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.LivePerformance;
using UnityEngine;
namespace Penguin.LiveTool.SoundMan
{
	public class SoundManDebugMenu : LivePerformanceDebugMenu
	{
		public override void CustomDebug()
		{
			this.GoToSoundManButton();
			base.AutoModeButton();
			this.ShowDifficultySpeed();
			this.ShowComboButton();
			this.ComboEffectCountSlider();
			this.TimeCorrectionSlider();
			this.TapLineHeightSlider();
			this.LiveTensionSlider();
			this.NoteDesignSlider();
			base.UIRandomSeedLabel();
		}

		private void GoToSoundManButton()
		{
			if (GUILayout.Button("曲選択に戻る", GUI.skin.button, new GUILayoutOption[0]))
			{
			}
		}

		private void ShowComboButton()
		{
		}

		private void ComboEffectCountSlider()
		{
		}

		private void TimeCorrectionSlider()
		{
			GUILayout.Label("譜面調整値(-250msec ~ +250msec)", GUI.skin.label, new GUILayoutOption[0]);
			// The slider returns a float in -250..250 and the cast truncates toward zero, so 12.7
			// becomes 12 and -12.7 becomes -12.
			SoundDM.TimeCorrection = (int)GUILayout.HorizontalSlider((float)SoundDM.TimeCorrection, -250f, 250f, new GUILayoutOption[0]);
			GUILayout.Label(SoundDM.TimeCorrection.ToString(), GUI.skin.label, new GUILayoutOption[0]);
		}

		private void TapLineHeightSlider()
		{
		}

		private void LiveTensionSlider()
		{
			if (!SoundManDM.ShowLiveTension)
			{
				return;
			}
			GUILayout.Label("演出テンション(0 ~ 6)", GUI.skin.label, new GUILayoutOption[0]);
			SoundManDM.TensionStep = (int)GUILayout.HorizontalSlider((float)SoundManDM.TensionStep, 0f, 6f, new GUILayoutOption[0]);
			string[] array = new string[]
			{
				"無",
				"弱",
				"強"
			};
			// AmbientEffectStep picks a label from the three-entry array, so it is expected to be
			// 0, 1 or 2.
			int ambientEffectStep = SoundManDM.AmbientEffectStep;
			string str = "ポイントライト点灯段階:" + SoundManDM.TensionStep.ToString();
			str = str + " 全体演出:" + array[ambientEffectStep];
			GUILayout.Label(str, GUI.skin.label, new GUILayoutOption[0]);
		}

		private void NoteDesignSlider()
		{
			GUILayout.Label("ノーツデザインタイプ", GUI.skin.label, new GUILayoutOption[0]);
			// Truncation means the index becomes 1 only when the slider reaches its right end; a
			// value of 0.9 still stores 0.
			SoundManDM.NoteSpriteSetIndex = (int)GUILayout.HorizontalSlider((float)SoundManDM.NoteSpriteSetIndex, 0f, 1f, new GUILayoutOption[0]);
			GUILayout.Label(string.Format("タイプ: {0}", SoundManDM.NoteSpriteSetIndex), GUI.skin.label, new GUILayoutOption[0]);
		}

		private void ShowDifficultySpeed()
		{
			LiveDifficulty selectedLiveDifficulty = SoundManDM.SelectedLiveDifficulty;
			int num = SoundManDM.LiveSpeed[selectedLiveDifficulty];
			int noteAccelerationMaxRange = LiveSettingsDM.NoteAccelerationMaxRange;
			GUILayout.Label(string.Format("難易度 : {0}  ノーツ速度 {1}/{2}", selectedLiveDifficulty, num, noteAccelerationMaxRange), GUI.skin.label, new GUILayoutOption[0]);
		}
	}
}
