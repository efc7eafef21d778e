// Stands in for Jigbox.NovelKit.AdvCommandText: a text line "label<TAB>text[<TAB>sound][<TAB>&]". It shows the
// text in the window, adds it to the backlog and waits for a click unless it is continual.
namespace Jigbox.NovelKit
{
    public class AdvCommandText : AdvCommandBase
    {
        protected bool isContinual;

        protected string sound;

        public AdvCommandText(AdvCommandBase command) : base(command)
        {
            this.ValidateParmeters();
        }

        public string Label
        {
            get { return this.Param.Length > 0 ? this.Param[0] : string.Empty; }
        }

        public string Text
        {
            get { return this.Param.Length > 1 ? this.Param[1] : string.Empty; }
        }

        protected override int MaxParameterCount
        {
            get { return this.isContinual ? 4 : 3; }
        }

        public override bool Execute(AdvMainEngine engine)
        {
            if (!this.isContinual)
            {
                engine.StatusManager.State.Wait(AdvPlayStateManager.PlayState.WaitClick, false);
            }
            engine.UIManager.ShowWindow();
            if (!string.IsNullOrEmpty(this.sound) && engine.SoundManager != null)
            {
                engine.StatusManager.State.Wait(AdvPlayStateManager.PlayState.WaitSound, engine.UIManager.IsSingleTextMode);
                engine.SoundManager.Post(this.sound, engine.StatusManager.State.OnEndSound, null);
            }
            engine.UIManager.SetText(new AdvWindowTextController.TextInfo(engine.Localizer.Resolve(this.Label), engine.Localizer.Resolve(this.Text), this.sound));
            return this.isContinual;
        }

        protected virtual void ValidateParmeters()
        {
            this.Type = CommandType.Text;
            this.isContinual = this.Param.Length > 0 && this.Param[this.Param.Length - 1] == ContinualCommandParameter;
            int count = this.Param.Length - (this.isContinual ? 1 : 0);
            if (count > 2)
            {
                this.sound = this.Param[2];
            }
            this.IsValidParameterCount();
        }
    }
}
