// Stands in for Jigbox.NovelKit.AdvObjectSetting: how each kind of scenario object is shown.
using System;

namespace Jigbox.NovelKit
{
    public class AdvObjectSetting
    {
        [Serializable]
        public class ObjectSetting
        {
            public float ShowTransitionTime = 0.3f;
        }

        private readonly ObjectSetting setting = new ObjectSetting();

        public ObjectSetting Get(AdvObjectBase.ObjectType type)
        {
            return this.setting;
        }
    }
}
