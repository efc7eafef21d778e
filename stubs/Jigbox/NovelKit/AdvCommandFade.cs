// Stands in for Jigbox.NovelKit.AdvCommandFade: "fade<TAB>in|out<TAB>front|back<TAB>time[<TAB>#color][<TAB>&]"
// fades the screen through the engine's AdvFadeManager and waits for it unless continual.
using UnityEngine;

namespace Jigbox.NovelKit
{
    public class AdvCommandFade : AdvCommandBase
    {
        public AdvCommandFade(AdvCommandBase command) : base(command)
        {
            this.Type = CommandType.Fade;
        }

        public override bool Execute(AdvMainEngine engine)
        {
            if (this.Param.Length < 4)
            {
                return base.Execute(engine);
            }
            float time;
            float.TryParse(this.Param[3], out time);
            Color color = Color.black;
            if (this.Param.Length > 4)
            {
                ColorUtility.TryParseHtmlString(this.Param[4], out color);
            }
            bool continual = this.Param[this.Param.Length - 1] == ContinualCommandParameter;
            engine.FadeManager.BeginFade(time, color, this.Param[1] == "in", this.Param[2] != "back");
            if (!continual && time > 0f)
            {
                engine.StatusManager.State.WaitTime(time);
            }
            return continual;
        }
    }
}
