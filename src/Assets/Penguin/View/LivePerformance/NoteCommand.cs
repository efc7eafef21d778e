/*
 * Holds one note's attributes for the view. Both constructors copy them, shift TapTime by
 * Constant.LiveAllNotesTapTimeOffsetMsec and choose a PrefabIndex from the note kind. Two commands
 * are equal when tap time and track match, whatever their other attributes, and commands sort by
 * tap time.
 */
using System;
using Penguin.DM;
using Penguin.DM.Dbapi;

namespace Penguin.View.LivePerformance
{
    public class NoteCommand : LiveLogicDM.INoteInfo, IComparable<LiveLogicDM.INoteInfo>
    {
        public NoteCommand(int tapTime, int trackIndex, int longDuration, bool isLongHead, bool isLongTail, bool isSynchro, bool isSlide, LiveSlideNoteIconType slideNoteIconType, LiveSkillNoteType skillNoteType, LiveNoteEffect noteEffect)
        {
            // The offset is applied here, so every TapTime read from a NoteCommand, and from a
            // Note built on one, already includes it.
            TapTime = tapTime + Constant.LiveAllNotesTapTimeOffsetMsec;
            TrackIndex = trackIndex;
            LongDuration = longDuration;
            IsLongHead = isLongHead;
            IsLongTail = isLongTail;
            IsSynchro = isSynchro;
            IsSlide = isSlide;
            SlideNoteIconType = slideNoteIconType;
            SkillNoteType = skillNoteType;
            NoteEffect = noteEffect;
            UpdatePrefabIndex();
        }
        public NoteCommand(LiveLogicDM.INoteInfo info)
        {
            TapTime = info.TapTime + Constant.LiveAllNotesTapTimeOffsetMsec;
            TrackIndex = info.TrackIndex;
            LongDuration = info.LongDuration;
            IsLongHead = info.IsLongHead;
            IsLongTail = info.IsLongTail;
            IsSynchro = info.IsSynchro;
            IsSlide = info.IsSlide;
            SlideNoteIconType = info.SlideNoteIconType;
            SkillNoteType = info.SkillNoteType;
            NoteEffect = info.NoteEffect;
            UpdatePrefabIndex();
        }

        public int PrefabIndex { get; private set; }
        public int TapTime { get; private set; }
        public int TrackIndex { get; private set; }
        public int LongDuration { get; private set; }
        public bool IsLongHead { get; private set; }
        public bool IsLongTail { get; private set; }
        public bool IsLong { get { return IsLongHead || IsLongTail; } }
        public bool IsSynchro { get; private set; }
        public bool IsSlide { get; private set; }
        public LiveSlideNoteIconType SlideNoteIconType { get; private set; }
        public LiveSkillNoteType SkillNoteType { get; private set; }
        public LiveNoteEffect NoteEffect { get; private set;  }
        public int CompareTo(LiveLogicDM.INoteInfo obj)
        {
            return TapTime.CompareTo(obj.TapTime);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is NoteCommand))
                return false;

            var c = obj as NoteCommand;
            if (c == null)
                return false;

            // Only tap time and track take part, so a long head and a slide on the same track at
            // the same time count as equal.
            return TapTime == c.TapTime && TrackIndex == c.TrackIndex;
        }

        public override int GetHashCode()
        {
            // XOR of the same two fields that Equals compares, so equal commands get equal hashes.
            return TapTime.GetHashCode() ^ TrackIndex.GetHashCode();
        }

        /// <summary>
        /// Slide outranks everything, then long tail, synchro and long head; plain notes use 0. For
        /// example, a synchro note that is also a long head gets 1, not 2.
        /// </summary>
        void UpdatePrefabIndex()
        {
            PrefabIndex = 0;
            if (IsSlide) {
                PrefabIndex = 4;
            }  else if (IsLongTail) {
                PrefabIndex = 3;
            } else if (IsSynchro) {
                PrefabIndex = 1;
            } else if (IsLongHead) {
                PrefabIndex = 2;
            }
        }

    }
}
