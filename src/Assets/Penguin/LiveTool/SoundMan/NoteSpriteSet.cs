/*
 * Groups the sprites for each note kind and slide icon; being Serializable, Unity stores one set
 * as a single field.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Penguin.LiveTool.SoundMan
{
    [Serializable]
    public struct NoteSpriteSet
    {
        public Sprite NormalNote;
        public Sprite LongHeadNote;
        public Sprite LongTailNote;
        public Sprite SynchroNote;
        public Sprite SlideNote;
        /// <summary>
        /// Slide icons come only as head and tail, each in a center and a right variant.
        /// </summary>
        public Sprite SlideIconHeadCenter;
        public Sprite SlideIconHeadRight;
        public Sprite SlideIconTailCenter;
        public Sprite SlideIconTailRight;
    }
}
