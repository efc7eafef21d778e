// Stands in for Jigbox.NovelKit.AdvCommandWindow: "window<TAB>show|hide" shows or hides the message window.
namespace Jigbox.NovelKit
{
    public class AdvCommandWindow : AdvCommandBase
    {
        protected const string Show = "show";

        protected const string Hide = "hide";

        public AdvCommandWindow(AdvCommandBase command) : base(command)
        {
            this.Type = CommandType.Command;
            this.IsValidParameterCount();
        }

        protected string ShowParam
        {
            get { return this.Param.Length > 1 ? this.Param[1] : string.Empty; }
        }

        protected override int MinParameterCount
        {
            get { return 2; }
        }

        protected override int MaxParameterCount
        {
            get { return 2; }
        }

        public override bool Execute(AdvMainEngine engine)
        {
            if (this.ShowParam == Show)
            {
                engine.UIManager.ShowWindow();
            }
            else if (this.ShowParam == Hide)
            {
                engine.UIManager.HideWindow();
            }
            else
            {
                return base.Execute(engine);
            }
            return true;
        }
    }
}
