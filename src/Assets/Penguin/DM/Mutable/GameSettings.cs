namespace Penguin.DM.Mutable
{
    /// <summary>
    /// ゲーム設定の編集用コピー (設定画面で書き換えて GameSettingsDM.UpdateGameSettings に渡す)
    /// </summary>
    public class GameSettings : GameSettingsDM.IGameSettings
    {
        public GameSettings(GameSettingsDM.IGameSettings settings)
        {
            BgmVolume = settings.BgmVolume;
            SEVolume = settings.SEVolume;
            VoxVolume = settings.VoxVolume;
            EnableStoryAutoPlay = settings.EnableStoryAutoPlay;
        }

        public int BgmVolume { get; set; }
        public int SEVolume { get; set; }
        public int VoxVolume { get; set; }
        public bool EnableStoryAutoPlay { get; set; }
    }
}
