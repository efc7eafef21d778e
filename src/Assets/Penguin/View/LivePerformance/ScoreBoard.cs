/*
 * Shows the live score as a number, as a smoothed gauge split into one bar per rank, as a popup of
 * points gained, and with a rank-up effect. Bar sizes and border positions are laid out once at
 * start from the rank score table. After each note, PostNoteProcessHandler queues the increment
 * and, if the score changed, updates the number, the gauge target and the rank bounds. OnUpdate
 * then eases the gauge and fires the rank-up effect when the rank index changes, and LateUpdate
 * sums the queued increments into one popup. Pause and Resume act on the instantiated animators
 * and their particles.
 */
using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.LivePerformance
{
    public class ScoreBoard : ViewBase
    {
        [SerializeField]
        private SpriteGauge[] rankedScoreBar;
        [SerializeField]
        private RectTransform[] rankBorderLine;
        [SerializeField]
        private float scoreGaugeStartX;
        [SerializeField]
        private float scoreGaugeMaxLength;
        [SerializeField]
        private float canvasScoreGaugeMaxLength;

        [SerializeField] private AnimatorController rankUpAnimatorPrefab;
        [SerializeField] private SpriteNumberBoard scoreDisplay;

        [SerializeField] private GameObject scoreDeltaDisplayPrefab;
        [SerializeField] private Transform scoreDeltaDisplayAnchor;
        private SpriteNumberBoard scoreDeltaDisplay;
        private AnimatorController scoreDeltaAnimator;
        private AnimatorController rankupAnimator;
        [SerializeField] private Transform rankupEffectAnchor;
        [SerializeField] private string playRankUpSEEventName;
        private Player player;

        private int prevRank;

        /// <summary>
        /// gaugeDestValue holds the latest real score; gaugeDisplayedValue chases it each frame and
        /// drives the bars.
        /// </summary>
        private float gaugeDestValue;
        private float gaugeDisplayedValue;

        private int score;
        /// <summary>
        /// Score bounds of the current rank, used to turn the displayed score into a 0 to 1 fill of
        /// the current bar.
        /// </summary>
        private int currentRankScore;
        private int nextRankScore;
        private int rankIndex; // [0 - 5] : それぞれRankDの最低値、RankC、B、A、S、SS

        /// <summary>
        /// Collects the increments from every note processed since the last LateUpdate.
        /// </summary>
        private Queue<LiveLogicDM.ScoreDelta> scoreIncrementQueue = new Queue<LiveLogicDM.ScoreDelta>();
        [SerializeField]
        private string effectTriggerName;

        [SerializeField] private Transform spriteScoreBoard;

        public void BindPlayer(Player player)
        {
            this.player = player;
        }
        public void Pause()
        {
            EffectUtil.PauseAnimatorAndChildParticles(scoreDeltaAnimator);
            EffectUtil.PauseAnimatorAndChildParticles(rankupAnimator);
        }
        public void Resume()
        {
            EffectUtil.ResumeAnimatorAndChildParticles(scoreDeltaAnimator);
            EffectUtil.ResumeAnimatorAndChildParticles(rankupAnimator);
        }

        public void PostNoteProcessHandler()
        {
            var scoreDelta = LiveLogicDM.ScoreIncrement;
            if(scoreDelta == null)
            {
                return;
            }
            scoreIncrementQueue.Enqueue(scoreDelta);
            // PreNoteProcessHandler() 内や CheckScoreAndPlayZoomGaugeEffect() 内で再生しようとすると、
            // 前フレームに対するスコア増加分を取得してしまうため、
            // その辺やめて LateUpdateタイミングで再生するよう変更。

            ScoreChangedEventHandler();
        }
        protected override void OnStart()
        {
            InitializeRankScales();
            var displayObj = Instantiate(scoreDeltaDisplayPrefab);
            displayObj.transform.SetParent(scoreDeltaDisplayAnchor, false);
            scoreDeltaDisplay = displayObj.GetComponentInChildren<SpriteNumberBoard>();
            scoreDeltaAnimator = displayObj.GetComponent<AnimatorController>();
            rankupAnimator = Instantiate(rankUpAnimatorPrefab);
            rankupAnimator.transform.SetParent(rankupEffectAnchor, false);

            scoreDisplay.Setup();
            scoreDeltaDisplay.Setup();

            // The rank and its bounds are seeded from the logic state, so later changes are
            // measured against the starting rank.
            prevRank = LiveLogicDM.RankIndex;

            currentRankScore = LiveLogicDM.RankScore;
            nextRankScore = LiveLogicDM.NextRankScore;

            UpdateScoreDisplay();

            UpdateScoreGauge();
        }

        protected override void OnUpdate()
        {
            // note : 0 - 1 の値にするのに (max - min) で割るので、分母が0になるということは起こりえない。

            // 実際のスコアとゲージは別の速度で伸縮させたい。
            // 毎フレームゲージの増加分を取得し、本来の表示ゲージ値を増加させる。
            var delta = gaugeDestValue - gaugeDisplayedValue;
            // Example: with a target of 1000 and a displayed value of 600, the display moves a
            // quarter of the gap, to 700, then to 775, approaching the target without
            // overshooting.
            gaugeDisplayedValue += delta * GaugeSmoothnessRatio;

            int displayScore = (int)gaugeDisplayedValue;

            // ランクのゲージは、演出用の縮小ゲージ値が 1 で、本来の表示ゲージ値が 0 の状態にすることで、
            // 名目上 0から1 の表現をしている。
            for (int i = 0; i < rankedScoreBar.Length; i++)
            {
                // 現在ランクより下のランクはすでに到達しているので、スケールの値ゼロにしておく。
                if (i < rankIndex)
                {
                    rankedScoreBar[i].Value = 1f;
                }
                // 現在+1ランク以上はまだ到達していないのでスケール値ゼロにしておく。
                // ただし少しスケールが大きくなって見えるが、スケールをいじれば見えなくさせられる。
                else
                {
                    rankedScoreBar[i].Value = 0f;
                }
            }

            if (rankIndex < rankedScoreBar.Length && nextRankScore != currentRankScore)
            {
                // Example: with bounds of 1000 and 2000 and a displayed score of 1500, the current
                // bar fills to 0.5. The guards skip this once rankIndex passes the last bar, or
                // when both bounds are equal.
                float rankDisplayScore = (float)(displayScore - currentRankScore) / (nextRankScore - currentRankScore);
                rankedScoreBar[rankIndex].Value = rankDisplayScore;
            }

            if (rankIndex != prevRank)
            {
                // prevRank is updated before the effect plays, so each rank change triggers the
                // effect once.
                prevRank = rankIndex;
                PlayRankUpEffect(rankIndex);
            }
        }

        private void LateUpdate()
        {
            CheckScoreIncrementsAndPlayEffect();
        }

        private void ScoreChangedEventHandler()
        {
            if (score != LiveLogicDM.Score)
            {
                UpdateScoreDisplay();

                UpdateScoreGauge();

                // The rank bounds move only when the score reaches the next rank's score.
                // currentRankScore then takes the old upper bound, and the rest comes from the
                // logic state.
                if(LiveLogicDM.Score >= nextRankScore)
                {
                    currentRankScore = nextRankScore;
                    nextRankScore = LiveLogicDM.NextRankScore;
                    rankIndex = LiveLogicDM.RankIndex;
                }

            }
            // score is synced on every call, so a repeated call with an unchanged score does
            // nothing else.
            score = LiveLogicDM.Score;
        }

        private void InitializeRankScales()
        {
            if(rankedScoreBar == null)
            {
                PeLogger.Error("[[[ScoreBoard]]] SerializeField scoreBar is NOT set.");
                return;
            }

            var rankScores = LiveLogicDM.RankScores;

            // 割合計算に使う、SSランクのスコア ( 各バーの長さを求めるときに使用)
            float maxScore = rankScores[5];

            float currentAbsoluteLocalX = 0f; // 各バーのローカル座標の累積変数
            float currentCanvasOffsetSum = 0f; // キャンバスを使って配置するバーの座標の累積変数
            float nextRankMinScore = 0f; // 次のバーの長さを、求めるときに使用

            for (int i = 0; i < rankedScoreBar.Length; i++)
            {
                // Bar i spans from the previous bar's end score up to rankScores[i + 1]. Example:
                // with scores 0, 1000, 2000, 4000, 7000 and 10000, bar 0 covers 0 to 1000 and gets
                // 1000 / 10000 = 0.1 of the length.
                int rankScoreIndex = Mathf.Min(rankScores.Length - 1, i + 1); // Rankは6つなので、 rankScores.Length -1 = 5 を超えないようにする
                float rankScore = rankScores[rankScoreIndex]; // Rankごとのスコアを配列containedから取得
                float currentRankRange = rankScore - nextRankMinScore; // 今処理するランクの数値の長さ
                float currentRankLength = currentRankRange / maxScore; // 今処理するランクの長さ (割合)

                // scoreBarの長さを変更
                Vector3 newScale = rankedScoreBar[i].transform.localScale;
                newScale.x *= currentRankLength;
                rankedScoreBar[i].SetScale(newScale);

                // 新たな長さを、座標に反映させる
                Vector3 newPosition = rankedScoreBar[i].transform.localPosition;
                // The bar's x is the start, plus the lengths already placed, plus half its own
                // length; bar 0 at 0.1 sits at start + 0.05 * scoreGaugeMaxLength.
                newPosition.x = scoreGaugeStartX // 開始地点を右端から開始
                                + currentAbsoluteLocalX // 累積変数
                                + (scoreGaugeMaxLength * currentRankLength * 0.5f); // 今求めたスコアを座標に反映
                rankedScoreBar[i].transform.localPosition = newPosition;

                // 累積変数に今回求めた値を加算しておく
                currentAbsoluteLocalX += (scoreGaugeMaxLength * currentRankLength);

                nextRankMinScore = rankScore;

                // Canvasで配置する分の累積変数にも加算しておく
                currentCanvasOffsetSum += (canvasScoreGaugeMaxLength * currentRankLength);

                // ゲージの地点余るんで配置する値を累積変数から求める
                Vector2 border = rankBorderLine[i].anchoredPosition;
                // rankBorderLine is indexed with the same i, so it needs at least as many entries
                // as rankedScoreBar. Each border moves from its set position by the canvas length
                // summed up to the end of bar i.
                border.x += currentCanvasOffsetSum;

                // 配置を変更
                rankBorderLine[i].anchoredPosition = border;
            }
        }

        private void PlayRankUpEffect(int rank)
        {
            int[] rankScores = LiveLogicDM.RankScores;
            // With six rank scores, reaching index 5 plays the highest-rank trigger and any other
            // rank plays the other trigger; the rank-up sound plays in both cases.
            if (rank == rankScores.Length - 1)
            {
                rankupAnimator.SetTrigger(RankupAnimatorTriggerHighest);
            }
            else
            {
                rankupAnimator.SetTrigger(RankupAnimatorTriggerNotHighest);
            }
            Sound.Instance.Play(LiveLogicDM.CueInfoRankUpSE);
        }

        private void PlayScoreIncrementEffect(int scoreIncrement)
        {
            if(scoreDeltaDisplay == null)
            {
                PeLogger.Error("[[[ScoreBoard]]] SerializeField scoreDeltaDisplay is null");
                return;
            }
            scoreDeltaDisplay.SetDisplayedValue(scoreIncrement);
            scoreDeltaAnimator.SetTrigger(ScoreDeltaAnimatorTriggerNameOn);
        }

        private static readonly string ScoreDeltaAnimatorTriggerNameOn = "on";
        private static readonly string RankupAnimatorTriggerNotHighest = ("rankabcd");
        private static readonly string RankupAnimatorTriggerHighest = ("ranks");
        private static readonly float GaugeSmoothnessRatio = 0.25F;

        private void CheckScoreIncrementsAndPlayEffect()
        {
            int scoreIncrement = 0;
            // Draining the whole queue merges all of the frame's increments into one popup; a
            // total of zero or less shows nothing.
            while(scoreIncrementQueue.Count > 0)
            {
                scoreIncrement += scoreIncrementQueue.Dequeue().Increment;
            }
            if(scoreIncrement > 0)
            {
                PlayScoreIncrementEffect(scoreIncrement);
            }
        }
        private void UpdateScoreDisplay()
        { // スコア数値の画面表示更新
            if(scoreDisplay == null)
            {
                PeLogger.Error("[[[ScoreBoard]]] SerializeField scoreDisplay is null");
                return;
            }
            scoreDisplay.SetDisplayedValue(LiveLogicDM.Score);
        }

        private void UpdateScoreGauge()
        {
            gaugeDestValue = LiveLogicDM.Score;
        }
    }
}
