// Stands in for Jigbox.NovelKit.AdvCommandParser: parses scenario lines into commands. The built-in words are
// scene labels ("*name"), comments ("//"), if/else/endif, wait, delay/enddelay, jump and sound (a command, not
// text); any other line is text; CustomParser then makes the project's commands out of them.
using System;
using System.Collections.Generic;

namespace Jigbox.NovelKit
{
    public static class AdvCommandParser
    {
        public static IAdvCustomCommandParser CustomParser { get; set; }

        public static AdvCommandBase Parse(string line)
        {
            string[] param = line.Split(AdvScriptParams.Delimiter, StringSplitOptions.RemoveEmptyEntries);
            AdvCommandBase command = new AdvCommandBase(param);
            string head = param.Length == 0 ? string.Empty : param[0];
            if (param.Length == 0 || head.StartsWith("//", StringComparison.Ordinal))
            {
                command.Type = AdvCommandBase.CommandType.Comment;
            }
            else if (head.StartsWith("*", StringComparison.Ordinal))
            {
                command.Type = AdvCommandBase.CommandType.Scene;
            }
            else
            {
                command.Type = BuiltIn(head.ToLowerInvariant());
                command = AdvObjectCommandParser.Parse(command) ?? command;
            }
            if (CustomParser != null && command.Type != AdvCommandBase.CommandType.Comment && command.Type != AdvCommandBase.CommandType.Scene)
            {
                command = CustomParser.Parse(command) ?? command;
            }
            return command;
        }

        // The commands of each scene ("" before the first label), comments left out.
        public static Dictionary<string, List<AdvCommandBase>> ParseScenario(string[] lines)
        {
            Dictionary<string, List<AdvCommandBase>> scenes = new Dictionary<string, List<AdvCommandBase>>();
            string scene = string.Empty;
            scenes[scene] = new List<AdvCommandBase>();
            foreach (string raw in lines)
            {
                string line = raw.TrimEnd('\r');
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                AdvCommandBase command = Parse(line);
                if (command.Type == AdvCommandBase.CommandType.Comment)
                {
                    continue;
                }
                if (command.Type == AdvCommandBase.CommandType.Scene)
                {
                    scene = command.Param[0].Substring(1);
                    if (!scenes.ContainsKey(scene))
                    {
                        scenes[scene] = new List<AdvCommandBase>();
                    }
                    continue;
                }
                scenes[scene].Add(command);
            }
            return scenes;
        }

        private static AdvCommandBase.CommandType BuiltIn(string head)
        {
            switch (head)
            {
                case "if":
                    return AdvCommandBase.CommandType.If;
                case "else":
                    return AdvCommandBase.CommandType.Else;
                case "endif":
                    return AdvCommandBase.CommandType.EndIf;
                case "wait":
                    return AdvCommandBase.CommandType.Wait;
                case "delay":
                    return AdvCommandBase.CommandType.Delay;
                case "enddelay":
                    return AdvCommandBase.CommandType.EndDelay;
                case "jump":
                    return AdvCommandBase.CommandType.Jump;
                case "sound":
                    return AdvCommandBase.CommandType.Command;
                default:
                    return AdvCommandBase.CommandType.Text;
            }
        }
    }
}
