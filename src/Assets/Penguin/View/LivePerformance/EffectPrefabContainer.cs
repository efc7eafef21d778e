using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// ライブのプレファブのリファレンスを格納するクラスです
    /// </summary>
    public class EffectPrefabContainer : MonoBehaviour
    {
        /// <summary>
        /// Engine(Prefab)
        /// </summary>
        [SerializeField]
        public Engine EnginePrefab;

        /// <summary>
        /// CountDownController(Prefab)
        /// </summary>
        [SerializeField]
        public CountDownController CountDownPrefab;
        
        /// <summary>
        /// OverlayEffectManager(Prefab)
        /// </summary>
        [SerializeField]
        public OverlayEffectManager OverlayEffectManagerPrefab;

        /// <summary>
        /// NoteCaptureButton(Prefab)
        /// </summary>
        [SerializeField]
        public NoteCaptureButton CaptureButtonPrefab;

        /// <summary>
        /// TransparentNoteCapturer(Prefab)
        /// </summary>
        [SerializeField]
        public TransparentNoteCapturer TransparentCapturerPrefab;

        /// <summary>
        /// HiddenNoteCapturer(Prefab)
        /// </summary>
        [SerializeField]
        public HiddenNoteCapturer HiddenCapturerPrefab;

        /// <summary>
        /// LineRenderer(Prefab)
        /// </summary>
        [SerializeField]
        public LineRenderer NoteCaptureLinePrefab;

        /// <summary>
        /// PauseDialogContent(Prefab)
        /// </summary>
        [SerializeField]
        public GameObject PauseDialogContentPrefab;

        /// <summary>
        /// LongNoteBand(Prefab)
        /// </summary>
        [SerializeField]
        public LongNoteBand LongNoteBandPrefab;

        /// <summary>
        /// NoteLocusComputer(Prefab)
        /// </summary>
        [SerializeField]
        public NoteLocusComputer NoteLocusComputerPrefab;

        /// <summary>
        /// CameraManager(Prefab)
        /// </summary>
        [SerializeField]
        public CameraManager CameraManagerPrefab;

        /// <summary>
        /// ComboBoard(Prefab)
        /// </summary>
        [SerializeField]
        public ComboBoard ComboBoardPrefab;

        /// <summary>
        /// カットインアニメーション(Prefab)
        /// </summary>
        [SerializeField]
        public CutInManager CutInManagerPrefab;

        /// <summary>
        /// 通常 - 良 - 優 - 完全 タップエフェクト文字のスクリプト
        /// </summary>
        [SerializeField]
        public TapAccuracyTextEffect TapAccuracyTextEffectPrefab;

        /// <summary>
        /// SAFEタップ用タップエフェクト
        /// </summary>
        [SerializeField]
        public SafeTextEffect SafeTextEffectPrefab;

        /// <summary>
        /// BONUS SCOREエフェクト
        /// </summary>
        [SerializeField]
        public BonusScoreTextEffect BonusScoreTextEffectPrefab;

        /// <summary>
        /// LifeUpエフェクト
        /// </summary>
        [SerializeField]
        public LifeUpTextEffect LifeUpTextEffectPrefab;

        /// <summary>
        /// アイドル集合写真が表示されるエフェクト。全国ツアーにおける、衣装強化後のエフェクトです。
        /// </summary>
        [SerializeField]
        public MonitorIdolImage MonitorIdolImagePrefab;

        /// <summary>
        /// 左と右に表示されるライトのPrefab
        /// </summary>
        [SerializeField]
        public PARLightManager PARLightManagerPrefab;

        /// <summary>
        /// ステージの外側に取り付けられているシーリングライトを制御するコマンド
        /// </summary>
        [SerializeField]
        public CyalumeManager CyalumeManager;

        /// <summary>
        /// ステージに向けて照射する背景ライトを制御するコマンド
        /// </summary>
        [SerializeField]
        public BGColorManager BGColorManager;

        /// <summary>
        /// ステージ上にあるモニターの動画再生・一時停止・リスタート・停止を制御するコマンド
        /// </summary>
        [SerializeField]
        public MonitorMovieManager MonitorMovieManagerPrefab;
    }
}
