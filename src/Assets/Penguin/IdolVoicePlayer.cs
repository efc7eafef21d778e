/*
 * Plays voice cues through a separate CRI Atom player for each idol, and each player has a 48-band
 * spectrum analyzer attached so that one idol's output level can be read while others play. A cue
 * name is parsed for its idol name, and that name picks the player used by SetCue and Start, so
 * SetCue must come before Start for the same idol. Pause, Stop, Resume, fade, volume, loop and the
 * other settings go to every player at once. The status queries without an idol name report true
 * when any one player matches, and Dispose releases every analyzer before every player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM;

namespace Penguin
{
    public class IdolVoicePlayer : ISoundPlayer
    {
        /// <summary>
        /// Device上に出力された音声の波形データを取得する機能が有効なクラスのスペクトラム解析バンド数
        /// </summary>
        private static readonly int SpectrumBandNumber = 48;

        /// <summary>
        /// スペクトラム解析結果の格納先
        /// </summary>
        private static float[] levels = new float[SpectrumBandNumber];

        /// <summary>
        /// アイドルごとにAtomExPlayerを持つ
        /// </summary>
        private Dictionary<string, CriAtomExPlayer> players;
        /// <summary>
        /// Keyed by the same idol names as players, and each analyzer is attached to the player
        /// under the same key.
        /// </summary>
        private Dictionary<string, CriAtomExPlayerOutputAnalyzer> outputAnalyzers;

        public IdolVoicePlayer(bool enableAudioSyncedTimer)
        {
            // The set of idol names is fixed here, so a cue for an idol not in this list has no
            // player afterwards.
            IList<string> idolNameList = SoundDM.GetIdolNameList();

            players = new Dictionary<string, CriAtomExPlayer>();
            outputAnalyzers = new Dictionary<string, CriAtomExPlayerOutputAnalyzer>();

            foreach(var idolName in idolNameList)
            {
                // Assigned through the dictionary indexer, so a name repeated in the list
                // overwrites the earlier entry instead of throwing.
                players[idolName] = new CriAtomExPlayer(enableAudioSyncedTimer);
                outputAnalyzers[idolName] = new CriAtomExPlayerOutputAnalyzer
                (
                   new CriAtomExPlayerOutputAnalyzer.Type[] { CriAtomExPlayerOutputAnalyzer.Type.SpectrumAnalyzer },
                   new CriAtomExPlayerOutputAnalyzer.Config[] { new CriAtomExPlayerOutputAnalyzer.Config(SpectrumBandNumber) }
                );
                // Attaching links the analyzer to this idol's player, so its spectrum readings
                // come from that player.
                outputAnalyzers[idolName].AttachExPlayer(players[idolName]);
            }
        }

        /// <summary>
        /// Splits on underscores. A name starting with vox gives the second field, so vox_abc_001
        /// gives abc. A name starting with fullvox gives the fourth field, so fullvox_01_02_abc
        /// gives abc, and it never matches the vox test because it starts with f. Any other name,
        /// or one with too few fields, gives an empty string.
        /// </summary>
        public static string GetIdolName(string cueName)
        {
            var cueArray = cueName.Split('_');
            if (cueName.StartsWith("vox") && cueArray.Length > 1)
            {
                return cueArray[1];
            }
            else if (cueName.StartsWith("fullvox") && cueArray.Length > 3)
            {
                return cueArray[3];
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads this idol's 48 levels into the shared buffer, then mixes the mean of bands 1 to 5
        /// at weight 0.6 with the mean of bands 6 to 11 at weight 0.4; band 0 and bands above 11
        /// are not used. With every band at 0.5 the result is 0.5*0.6 + 0.5*0.4 = 0.5.
        /// </summary>
        public float GetSpectureLevel0(string idolName)
        {
            var outputAnalyzer = GetOutputAnalyzer(idolName);
            outputAnalyzer.GetSpectrumLevels(ref levels);
            float low = 0;
            float high = 0;

            for (var i = 1; i < 6; i++)
            {
                low += levels[i];
            }
            for (var i = 6; i < 12; i++)
            {
                high += levels[i];
            }
            // 近似値を適用
            return low / 5 * 0.6f + high / 6 * 0.4f;
        }

        public void Pause()
        {
            foreach(var player in players.Values)
            {
                player.Pause();
            }
        }

        public void Stop(bool ignoreReleaseTime)
        {
            foreach (var player in players.Values)
            {
                player.Stop(ignoreReleaseTime);
            }
        }

        public void Resume(CriAtomEx.ResumeMode mode)
        {
            foreach (var player in players.Values)
            {
                player.Resume(mode);
            }
        }

        /// <summary>
        /// Analyzers are disposed first, while the players they are attached to still exist.
        /// </summary>
        public void Dispose()
        {
            foreach(var analyzer in outputAnalyzers.Values)
            {
                analyzer.Dispose();
            }

            foreach(var player in players.Values)
            {
                player.Dispose();
            }
        }

        /// <summary>
        /// Only the player for the cue's idol receives the cue; for a name that is not a key, the
        /// indexer after the assert throws KeyNotFoundException.
        /// </summary>
        public void SetCue(CriAtomExAcb acb, string cueName)
        {
            var idolName = GetIdolName(cueName);
            PeLogger.Assert(players.ContainsKey(idolName), $"そんなアイドルはいないよ：{idolName}");
            players[idolName].SetCue(acb, cueName);
        }

        /// <summary>
        /// cueName only picks the player, which starts whatever cue SetCue last gave it, so both
        /// calls must resolve to the same idol.
        /// </summary>
        public CriAtomExPlayback Start(string cueName)
        {
            var idolName = GetIdolName(cueName);
            PeLogger.Assert(players.ContainsKey(idolName), $"そんなアイドルはいないよ：{idolName}");
            return players[idolName].Start();
        }

        public void SetSoundRendererType(CriAtomEx.SoundRendererType type)
        {
            foreach (var player in players.Values)
            {
                player.SetSoundRendererType(type);
            }
        }

        public void AttachFader()
        {
            foreach (var player in players.Values)
            {
                player.AttachFader();
            }
        }

        public void DetachFader()
        {
            foreach (var player in players.Values)
            {
                player.DetachFader();
            }
        }

        public void SetFadeInTime(int ms)
        {
            foreach (var player in players.Values)
            {
                player.SetFadeInTime(ms);
            }
        }

        public void SetFadeOutTime(int ms)
        {
            foreach (var player in players.Values)
            {
                player.SetFadeOutTime(ms);
            }
        }

        public void SetLoop(bool loop)
        {
            foreach (var player in players.Values)
            {
                player.Loop(loop);
            }
        }

        public void SetVolume(float volume)
        {
            foreach (var player in players.Values)
            {
                player.SetVolume(volume);
            }
        }

        public void SetFirstBlockIndex(int blockIndex)
        {
            foreach (var player in players.Values)
            {
                player.SetFirstBlockIndex(blockIndex);
            }
        }

        /// <summary>
        /// Each player gets UpdateAll straight after SetAisac, so the new value takes effect
        /// without a separate UpdateAll call.
        /// </summary>
        public void SetAisac(string name, float value)
        {
            foreach (var player in players.Values)
            {
                player.SetAisac(name, value);
                player.UpdateAll();
            }
        }

        public void UpdateAll()
        {
            foreach (var player in players.Values)
            {
                player.UpdateAll();
            }
        }

        /// <summary>
        /// True if any one idol's player is paused, not only when all are; an empty idol list gives
        /// false.
        /// </summary>
        public bool IsPaused()
        {
            return players.Values.Any(x => x.IsPaused());
        }

        public void SetStartTime(long startTimeMs)
        {
            foreach (var player in players.Values)
            {
                player.SetStartTime(startTimeMs);
            }
        }

        /// <summary>
        /// Any single player in the Playing state makes this true; the overload below checks just
        /// one idol.
        /// </summary>
        public bool IsPlaying()
        {
            return players.Values.Any(x => x.GetStatus() == CriAtomExPlayer.Status.Playing);
        }

        public bool IsPlaying(string idolName)
        {
            var player = GetIdolPlayer(idolName);
            return player.GetStatus() == CriAtomExPlayer.Status.Playing;
        }

        /// <summary>
        /// True as soon as one player reaches PlayEnd, even while another idol's player is still
        /// playing.
        /// </summary>
        public bool IsPlayEnd()
        {
            return players.Values.Any(x => x.GetStatus() == CriAtomExPlayer.Status.PlayEnd);
        }

        public bool IsPlayEnd(string idolName)
        {
            var player = GetIdolPlayer(idolName);
            return player.GetStatus() == CriAtomExPlayer.Status.PlayEnd;
        }

        public void ResetParameters()
        {
        }

        /// <summary>
        /// Shared lookup for the per-idol status checks; for an unknown name, the indexer throws
        /// KeyNotFoundException once past the assert.
        /// </summary>
        private CriAtomExPlayer GetIdolPlayer(string idolName)
        {
            PeLogger.Assert(players.ContainsKey(idolName), $"そんなアイドルはいないよ：{idolName}");
            return players[idolName];
        }

        private CriAtomExPlayerOutputAnalyzer GetOutputAnalyzer(string idolName)
        {
            PeLogger.Assert(outputAnalyzers.ContainsKey(idolName), $"そんなアイドルはいないよ：{idolName}");
            return outputAnalyzers[idolName];
        }
    }
}
