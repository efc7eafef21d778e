using SelmeVel;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    /// <summary>
    /// ゲーム設定 (BGM / SE / ボイスの音量) の読み書き
    /// </summary>
    public static class GameSettingsDM
    {
        /// <summary>
        /// 音量の段階数
        /// </summary>
        public static readonly int VolumeRange = 10;

        public interface IGameSettings
        {
            int BgmVolume { get; }
            int SEVolume { get; }
            int VoxVolume { get; }
            bool EnableStoryAutoPlay { get; }
        }

        private class GameSettings : IGameSettings
        {
            public GameSettings(int bgmVolume, int seVolume, int voxVolume, bool enableStoryAutoPlay)
            {
                BgmVolume = bgmVolume;
                SEVolume = seVolume;
                VoxVolume = voxVolume;
                EnableStoryAutoPlay = enableStoryAutoPlay;
            }

            public int BgmVolume { get; private set; }
            public int SEVolume { get; private set; }
            public int VoxVolume { get; private set; }
            public bool EnableStoryAutoPlay { get; private set; }
        }

        public static IGameSettings GetGameSettings()
        {
            return new GameSettings(
                PeLocalStorage.SoundVolumeMusic ?? Constant.VolumeDefault,
                PeLocalStorage.SoundVolumeSe ?? Constant.VolumeDefault,
                PeLocalStorage.SoundVolumeVox ?? Constant.VolumeDefault,
                StoryDM.IsEnableStoryAutoPlay());
        }

        public static IGameSettings GetDefaultGameSettings()
        {
            return new GameSettings(Constant.VolumeDefault, Constant.VolumeDefault, Constant.VolumeDefault, Constant.EnableStoryAutoPlayDefault);
        }

        public static void UpdateGameSettings(IGameSettings settings)
        {
            PeLocalStorage.SoundVolumeMusic = settings.BgmVolume;
            PeLocalStorage.SoundVolumeSe = settings.SEVolume;
            PeLocalStorage.SoundVolumeVox = settings.VoxVolume;
            PeLocalStorage.GameSettingEnableStoryAutoPlay = settings.EnableStoryAutoPlay ? 1 : 0;
        }

        /// <summary>
        /// 推しアイドルのゲーム設定ボイス
        /// </summary>
        public static SoundCueInfo GetFavoriteIdolVoice()
        {
            return SoundCueInfo.SelmeVelCreate(IdolMaster.Get(UserDM.FavoriteIdol.IdolId).GameSettingVoiceCue);
        }
    }
}
