/*
 * Holds the live-performance HUD. Setup builds the combo board and the text effects from prefabs,
 * parents them under anchors and adjusts the layout for the screen aspect. After that,
 * PlayLabelEffect picks a label for each note result, and Pause and Resume pass through to the
 * boards and effects. The effects, the combo board and the click dispatcher stay null until Setup
 * has run.
 */
using Jackpot;
using Penguin.DM;
using UnityEngine;


namespace Penguin.View.LivePerformance
{
	public class UI : MonoBehaviour
	{

		private static readonly float CameraDefaultSize = 5f;

		[SerializeField]
		private Transform canvas;
		[SerializeField]
		private Transform footer;
		[SerializeField]
		private PauseButton pauseButton;
		[SerializeField]
		private Transform header;
		[SerializeField]
		private ScoreBoard scoreBoard;
		[SerializeField]
		private HPBoard hpBoard;
		[SerializeField]
		private Transform comboBoardAnchor;
		private ComboBoard comboBoard;
		[SerializeField]
		private Transform tapAccuracyTextEffectAnchor;
		public TapAccuracyTextEffect TapAccuracyTextEffect { get; private set; }
		[SerializeField]
		private Transform safeTextEffectAnchor;
		[SerializeField]
		private Transform bonusScoreTextEffectAnchor;
		[SerializeField]
		private SpawnerEffectManager spawnerEffectManager;
		public BonusScoreTextEffect BonusScoreTextEffect { get; private set; }
		public SafeTextEffect SafeTextEffect { get; private set; }
		public LifeUpTextEffect LifeUpTextEffect { get; private set; }

		[SerializeField]
		private Camera uiCamera;
		public Transform Canvas { get { return canvas; } }
		public Transform Footer { get { return footer; } }
		public PauseButton PauseButton { get { return pauseButton; } }
		public ScoreBoard ScoreBoard { get { return scoreBoard; } }
		public HPBoard HPBoard { get { return hpBoard; } }
		public ComboBoard ComboBoard { get { return comboBoard; } }
		public EventDispatcher<System.EventArgs> PauseButtonClickEvent { get; private set; }

		public void Setup(ComboBoard comboBoardPrefab,
						  TapAccuracyTextEffect tapAccuracyTextEffectPrefab,
						  BonusScoreTextEffect bonusScoreTextEffectPrefab,
						  SafeTextEffect safeTextEffectPrefab,
						  LifeUpTextEffect lifeUpTextEffectPrefab)
		{
			PauseButtonClickEvent = new EventDispatcher<System.EventArgs>();

			TapAccuracyTextEffect = Instantiate(tapAccuracyTextEffectPrefab);
			BonusScoreTextEffect = Instantiate(bonusScoreTextEffectPrefab);
			SafeTextEffect = Instantiate(safeTextEffectPrefab);
			comboBoard = Instantiate(comboBoardPrefab);
			LifeUpTextEffect = Instantiate(lifeUpTextEffectPrefab);

			// Passing false keeps the prefab's local position, rotation and scale relative to the
			// anchor instead of its world position.
			TapAccuracyTextEffect.transform.SetParent(tapAccuracyTextEffectAnchor, false);
			comboBoard.transform.SetParent(comboBoardAnchor, false);
			BonusScoreTextEffect.transform.SetParent(bonusScoreTextEffectAnchor, false);
			// The safe, bonus-score and life-up labels share one anchor. Each branch of
			// PlayLabelEffect starts one of them and stops the other two.
			SafeTextEffect.transform.SetParent(bonusScoreTextEffectAnchor, false);
			LifeUpTextEffect.transform.SetParent(bonusScoreTextEffectAnchor, false);
			InitializeFreeAspectCamera();
		}

		public void PlayLabelEffect(NoteCommand command, NoteResult result)
		{
			// No label is shown when no score-increment data is set, and a miss never gets one.
			if(LiveLogicDM.ScoreIncrement == null)
			{
				return;
			}
			if (result.Accuracy == DM.Dbapi.LiveTapAccuracy.Miss)
			{
				return;
			}

			var modified = result.Modified;
			var scoreIncrementTrigger = LiveLogicDM.ScoreIncrement.Trigger;
			// Trigger is a bit-flag set, so masking with a flag and comparing the result to that
			// flag tests its bit. For example, a trigger with both AfterFullCombo and EveryCardGet
			// set yields true for both checks.
			var isAfterComboRate = (LiveLogicDM.LiveScoreIncrementTrigger.AfterFullCombo == (scoreIncrementTrigger & LiveLogicDM.LiveScoreIncrementTrigger.AfterFullCombo));
			var isEveryCardGet = (LiveLogicDM.LiveScoreIncrementTrigger.EveryCardGet == (scoreIncrementTrigger & LiveLogicDM.LiveScoreIncrementTrigger.EveryCardGet));
			var isScoreUp = (command.SkillNoteType == DM.Dbapi.LiveSkillNoteType.ScoreUp);
			var isScoreIncremented = (isAfterComboRate || isEveryCardGet || isScoreUp);
			var isRecovery = (command.SkillNoteType == DM.Dbapi.LiveSkillNoteType.Recovery);
			// The branches run in priority order. A modified result shows the safe label even when
			// score-up or recovery also applies, and a score increment beats recovery. When none
			// of the three holds, the labels already playing are left alone.
			if (modified)
			{
				SafeTextEffect.PlayEffect(result);
				BonusScoreTextEffect.StopEffect();
				LifeUpTextEffect.StopEffect();
			}
			else if (isScoreIncremented)
			{
				BonusScoreTextEffect.PlayEffect(command, result);
				LifeUpTextEffect.StopEffect();
				SafeTextEffect.StopEffect();
			}
			else if (isRecovery)
			{
				LifeUpTextEffect.PlayEffect();
				SafeTextEffect.StopEffect();
				BonusScoreTextEffect.StopEffect();
			}
		}

		/// <summary>
		/// Resume lists the same members in the same order, so the two methods must change
		/// together.
		/// </summary>
		public void Pause()
		{
			scoreBoard.Pause();
			hpBoard.Pause();
			comboBoard.Pause();
			TapAccuracyTextEffect.Pause();
			BonusScoreTextEffect.Pause();
			LifeUpTextEffect.Pause();
			spawnerEffectManager.Pause();
		}

		public void Resume()
		{
			scoreBoard.Resume();
			hpBoard.Resume();
			comboBoard.Resume();
			TapAccuracyTextEffect.Resume();
			BonusScoreTextEffect.Resume();
			LifeUpTextEffect.Resume();
			spawnerEffectManager.Resume();
		}

		/// <summary>
		/// Only the pause button is deactivated; the header transform stays active.
		/// </summary>
		public void HideHeader()
		{
			pauseButton.gameObject.SetActive(false);
		}


		/// <summary>
		/// Moves the accuracy text anchor up or down and rescales the header by the inverse of the
		/// camera size ratio, both computed from the current pixel size. For example, a ratio of
		/// 1.25 gives the header a scale of 0.8 on x and y, and z is left unchanged.
		/// </summary>
		private void InitializeFreeAspectCamera()
		{
			var screenSize = new Vector2(Screen.width, Screen.height);
			
			var diffOffset = LiveLogicDM.GetFreeAspectCameraVirticalOffset(screenSize.x, screenSize.y);
			var anchorPositionVector = tapAccuracyTextEffectAnchor.position;
			anchorPositionVector.y = anchorPositionVector.y + diffOffset;
			tapAccuracyTextEffectAnchor.position = anchorPositionVector;

			var cameraSizeRatio = LiveLogicDM.GetFreeAspectCameraSizeRatio(screenSize.x, screenSize.y);
			var headerScaleVector = header.transform.localScale;
			headerScaleVector.x = headerScaleVector.y = 1f / cameraSizeRatio;
			header.transform.localScale = headerScaleVector;
		}
	}
}
