// Stands in for Jigbox.NovelKit.AdvCommandBase: one scenario command, its parameters (the line split by
// AdvScriptParams.Delimiter), its type and, when it is invalid, its error message. Execute returns whether the
// player goes straight on to the next command.
using UnityEngine;

namespace Jigbox.NovelKit
{
    public class AdvCommandBase
    {
        public enum CommandType
        {
            Text,
            Command,
            Scene,
            Jump,
            Wait,
            If,
            Else,
            EndIf,
            Delay,
            EndDelay,
            Fade,
            Comment,
            ErrorCommand,
        }

        // The last parameter that makes a command run on without waiting.
        public const string ContinualCommandParameter = "&";

        public AdvCommandBase(string[] param)
        {
            this.Param = param ?? new string[0];
            this.Type = CommandType.Command;
            this.ErrorMessage = string.Empty;
        }

        public AdvCommandBase(AdvCommandBase command)
        {
            this.Param = command.Param;
            this.Type = command.Type;
            this.ErrorMessage = command.ErrorMessage;
        }

        public string[] Param { get; protected set; }

        public CommandType Type { get; set; }

        public string ErrorMessage { get; set; }

        protected virtual int MinParameterCount
        {
            get { return 1; }
        }

        protected virtual int MaxParameterCount
        {
            get { return int.MaxValue; }
        }

        // The built-in commands: "wait<TAB>seconds", "delay<TAB>seconds" ... "enddelay", "jump<TAB>scene", a text
        // line "label<TAB>text", and "if<TAB>value" (true unless the value is false or 0).
        public virtual bool Execute(AdvMainEngine engine)
        {
            float time;
            switch (this.Type)
            {
                case CommandType.Wait:
                    if (this.Param.Length > 1 && float.TryParse(this.Param[1], out time))
                    {
                        engine.StatusManager.State.WaitTime(time);
                        return false;
                    }
                    break;
                case CommandType.Delay:
                    engine.Player.SetDelay(true, this.Param.Length > 1 && float.TryParse(this.Param[1], out time) ? time : 0f);
                    return true;
                case CommandType.EndDelay:
                    engine.Player.SetDelay(false, 0f);
                    return true;
                case CommandType.Jump:
                    if (this.Param.Length > 1 && engine.Player.JumpScene(this.Param[1]))
                    {
                        return false;
                    }
                    this.ErrorMessage = "No such scene.";
                    break;
                case CommandType.If:
                    return this.Param.Length < 2 || (this.Param[1] != "false" && this.Param[1] != "0");
                case CommandType.Text:
                    engine.StatusManager.State.Wait(AdvPlayStateManager.PlayState.WaitClick, false);
                    engine.UIManager.ShowWindow();
                    engine.UIManager.SetText(new AdvWindowTextController.TextInfo(
                        this.Param.Length > 1 ? engine.Localizer.Resolve(this.Param[0]) : string.Empty,
                        engine.Localizer.Resolve(this.Param.Length > 1 ? this.Param[1] : this.Param[0]),
                        null));
                    return false;
                case CommandType.ErrorCommand:
                    break;
                default:
                    return true;
            }
            Debug.LogError("NovelKit: " + this.ErrorMessage + "\n" + AdvScriptParams.Join(this.Param));
            return true;
        }

        // Marks the command an error when its parameter count is out of range.
        protected bool IsValidParameterCount()
        {
            if (this.Param.Length >= this.MinParameterCount && this.Param.Length <= this.MaxParameterCount)
            {
                return true;
            }
            this.Type = CommandType.ErrorCommand;
            this.ErrorMessage = "The number of parameters is wrong.";
            return false;
        }
    }
}
