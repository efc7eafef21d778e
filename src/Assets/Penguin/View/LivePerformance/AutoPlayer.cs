using System.Collections.Generic;
using System.Linq;
using Penguin.DM;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// オートモードのライブ。ノーツが判定ラインに来た時間に、そのレーンを自動で押して離します(画面のタッチは使いません)
    /// (判定は<see cref="LiveLogicDM.AutoModeAccuracy"/>になります)
    /// </summary>
    public class AutoPlayer : Player
    {
        private NoteCommand[] orderedCommands;
        private int nextIndex;

        protected override void BindEngine()
        {
            base.BindEngine();
            NoteCapturerManager.EnableUserInput = false;
            orderedCommands = NoteCommands.OrderBy(c => c.TapTime).ToArray();
            nextIndex = 0;
        }

        public override void Seek(int time)
        {
            base.Seek(time);
            nextIndex = 0;
            while (nextIndex < orderedCommands.Length && orderedCommands[nextIndex].TapTime < time)
                nextIndex++;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (orderedCommands == null || !enabled)
                return;

            // 押したままのレーン(ロングノーツ)は、人が押しているときと同じく毎フレーム押下中を伝える
            foreach (var capturer in NoteCapturers)
                capturer.InvokeHoldNoteCaptureEvent();

            var time = SoundManager.CurrentMusicTime;
            while (nextIndex < orderedCommands.Length && orderedCommands[nextIndex].TapTime <= time) {
                var command = orderedCommands[nextIndex++];
                if (command.IsLongTail) {
                    NoteCapturerManager.Release(command.TrackIndex);
                } else {
                    NoteCapturerManager.Press(command.TrackIndex);
                    if (!command.IsLongHead)
                        NoteCapturerManager.Release(command.TrackIndex);
                }
            }
        }
    }
}
