/*
 * Shows a dialog with the details of one live: its name, singer, lyricist, composer, arranger and
 * jacket image. A caller builds the parameter with CreateParameter, and Setup reads the live back
 * out of that memory under the same key. OnOpen then copies its fields into the text widgets and
 * starts the jacket load. Setup must run before OnOpen, since SetupContent reads the stored live.
 */
using System;
using Jackpot;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.LivePrepare
{
    public class LiveInfoDialogItem : CommonDialogItemBase
    {
        [SerializeField] private LocalizedText name;
        [SerializeField] private Jacket liveJacket;
        [SerializeField] private LocalizedText singer;
        [SerializeField] private LocalizedText lyricsBy;
        [SerializeField] private LocalizedText musicBy;
        [SerializeField] private LocalizedText arrangedBy;

        /// <summary>
        /// Shared key, so CreateParameter writes and Setup reads the same memory slot.
        /// </summary>
        public static readonly string LiveParamKey = "LiveKey";

        private LiveSelectDM.UserLive liveInfo;

        public override CommonDialog.DialogAttribute Attribute
        {
            // Flags combined with bitwise OR: a Yes button plus the large horizontal layout.
            get { return CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.HorizonLarge; }
        }

        public override string Title { get { return DM.LiveSelectDM.GetLiveInfoDialogTitle(); } }

        public static IMemory CreateParameter(LiveSelectDM.UserLive live)
        {
            Memory param = new Memory();
            param.Set(LiveParamKey, live);

            return param;
        }

        public override void Setup(IMemory parameter)
        {
            this.liveInfo = parameter.Get<LiveSelectDM.UserLive>(LiveParamKey);
        }

        public override void OnOpen()
        {
            SetupContent();
        }

        private void SetupContent()
        {
            this.name.text = liveInfo.Name;
            this.singer.text = liveInfo.Singer;
            this.lyricsBy.text = liveInfo.LyricsBy;
            this.musicBy.text = liveInfo.MusicBy;
            this.arrangedBy.text = liveInfo.ArrangedBy;
            this.liveJacket.LoadImage(liveInfo.JacketImageAssetPath);
        }
    }
}
