// Stands in for the NovelKit engine settings: the auto-play wait, whether auto play waits for voices, the
// new-line tag of texts and the object prefabs.
using System;

namespace Jigbox.NovelKit
{
    [Serializable]
    public class AdvEngineSetting
    {
        public float AutoPlayWait = 1.5f;

        public bool WaitVoiceEndWhenAuto = true;

        public string NewLineTag = "<br>";

        public string PrefabPathPrefix = "Default/Prefabs/NovelKit/";
    }
}
