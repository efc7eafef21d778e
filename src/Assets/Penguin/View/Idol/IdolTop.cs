/*
 * Fills the idol top screen. Setup resolves the passed idol again through IdolTopDM and makes it
 * current on the EntryPoint. DownloadAssets and LoadAssets then fetch the love-level voice
 * package, the background and, when needed, the Live2D model for that idol. OnLoad fills the love
 * icon, gauge and labels, then refreshes the select board. Each of these steps reads
 * entryPoint.CurrentIdol, so BindEntryPoint and Setup must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.Extends;
using Jackpot;
using Penguin.Loader;
using Penguin.DM;
using Penguin.View.Common;
using Penguin.View.Common.Scroll;
using Penguin.View.Live2D;
using Penguin.View.Title;
using UnityEngine;

namespace Penguin.View.Idol
{
    /// <summary>
    /// e.g. アイドル → TOP
    /// </summary>
    public class IdolTop : SubSceneBase
    {
        [SerializeField]
        private SelectBoard selectBoard = null;

        [SerializeField]
        private LoveIcon loveIcon = null;

        [SerializeField]
        private LocalizedText nextRankRemainLabel = null;

        [SerializeField]
        private LocalizedText totalLoveLabel = null;

        /// <summary>
        /// One gauge per idol, indexed by idol id minus one; ActiveGauge leaves only the matching
        /// entry enabled.
        /// </summary>
        [SerializeField]
        private GaugeImage[] gaugeImage = null;

        private EntryPoint entryPoint = null;
        private Memory parameter = null;

        public IdolTop()
        {
        }

        public override string TransitionAssetPath
        {
            get
            {
                return AssetPath.ClearFadeTransitionPath;
            }
        }

        /// <summary>
        /// The select board is bound to the same EntryPoint, so both read the same current idol.
        /// </summary>
        public void BindEntryPoint(EntryPoint entryPoint)
        {
            this.entryPoint = entryPoint;

            this.selectBoard.BindEntryPoint(entryPoint);
        }

        public override void Setup(object param)
        {
            this.parameter = (Memory)param;
            if (this.parameter != null)
            {
                var idol = this.parameter.Get<Penguin.DM.Idol>(EntryPoint.IdolKey);
                // The Memory supplies only the id here; the idol object passed in is replaced by
                // the one IdolTopDM returns for that id.
                idol = IdolTopDM.GetIdol(idol.IdolId);
                this.entryPoint.UpdateCurrentIdol(idol);
                this.entryPoint.SetLive2DActive(true);
            }

            this.entryPoint.SetSceneTitle(IdolTopDM.GetTitleText(), IdolTopDM.GetDetailText());
        }

        public override Penguin.Loader.PackageManager.DownloadPackageOperation DownloadAssets()
        {
            var currentIdol = this.entryPoint.CurrentIdol;
            // The package depends on both the idol id and its love level, which Setup has already
            // set on the current idol.
            return PackageDownload.StartDownloadingLoveLevelStageVoicePackage(currentIdol.IdolId, currentIdol.LoveLevel);
        }

        public override IAsyncOperation LoadAssets()
        {
            List<IAsyncOperation> operations = new List<IAsyncOperation>();

            // 背景
            var theme = IdolTopDM.GetBackgroundImageAssetTheme(this.entryPoint.CurrentIdol.IdolId);
            operations.Add(this.entryPoint.GetBGController().LoadBackground(theme, this.entryPoint.ChangeBackgroundImage));

            // 3Dモデル
            if (this.entryPoint.CurrentIdol.SelectedCardId != this.entryPoint.Live2D.CurrentCardId)
            {
                // The model is reloaded only when its loaded card differs from the idol's selected
                // card.
                operations.Add(this.entryPoint.Live2D.LoadAsset(this.entryPoint.CurrentIdol.SelectedCardId));
            }

            return new MixedAsyncOperation(operations.ToArray());
        }

        public override void OnLoad()
        {
            var loveInfo = LoveInfoDM.GetLoveInfo(this.entryPoint.CurrentIdol.IdolId);

            this.loveIcon.Setup(loveInfo.LoveLevel.ToString(), loveInfo.IdolColor);
            var gauge = this.ActiveGauge(this.entryPoint.CurrentIdol.IdolId);
            if (gauge != null)
            {
                // Clamp01 keeps the gauge in 0 to 1; a rate of 1.2 shows a full gauge, and -0.1
                // shows an empty one.
                gauge.Value = Mathf.Clamp01(loveInfo.LoveRateFromNextRank);
            }

            this.nextRankRemainLabel.text = LocaleDM.GetText("idol", "ui_View_Idol_IdolTop_2", loveInfo.LoveToNextRank);
            this.totalLoveLabel.text = LocaleDM.GetText("idol", "ui_View_Idol_IdolTop_3", loveInfo.Love);

            // Setupでボイスを再生すると、IdolAnimationLayerCollectionDataの
            // AudioAsset.CreateAsyncで止まるため、読み込みの終わった段階でボイスを再生する
            if (!this.entryPoint.Live2D.IsPlayingAnyMotion)
            {
                // No login voice is started while another motion is playing.
                this.entryPoint.Live2D.PlayAsync(IdolLive2DDM.GetLoginVoiceMotion());
            }

            // update
            this.selectBoard.Setup();
        }

        /// <summary>
        /// Enables the gauge at index idolId - 1 and disables the rest; idol id 3 enables
        /// gaugeImage[2]. An id outside 1..Length enables none and returns null, which OnLoad
        /// checks for.
        /// </summary>
        private GaugeImage ActiveGauge(int idolId)
        {
            for (int i = 0; i < this.gaugeImage.Length; i++)
            {
                this.gaugeImage[i].enabled = (i + 1 == idolId);
            }

            return this.gaugeImage.FirstOrDefault(x => x.enabled);
        }
    }
}
