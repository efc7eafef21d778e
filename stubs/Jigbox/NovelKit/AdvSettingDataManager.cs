// Stands in for the NovelKit setting data: the engine settings and the object settings.
namespace Jigbox.NovelKit
{
    public class AdvSettingDataManager
    {
        public AdvSettingDataManager()
        {
            this.EngineSetting = new AdvEngineSetting();
            this.ObjectSetting = new AdvObjectSetting();
        }

        public AdvEngineSetting EngineSetting { get; private set; }

        public AdvObjectSetting ObjectSetting { get; private set; }
    }
}
