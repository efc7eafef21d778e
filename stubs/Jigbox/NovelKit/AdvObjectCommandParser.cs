// Stands in for Jigbox.NovelKit.AdvObjectCommandParser: reads object command lines
// "type<TAB>id<TAB>command[<TAB>args...][<TAB>&]", the type a name of AdvObjectBase.ObjectType or its short
// code (ch, l2d, sp, bg, cg, emo, ef, other).
using System;

namespace Jigbox.NovelKit
{
    public static class AdvObjectCommandParser
    {
        public static bool GetObjectType(AdvCommandBase command, out AdvObjectBase.ObjectType type)
        {
            type = AdvObjectBase.ObjectType.Other;
            if (command.Param.Length < 3)
            {
                return false;
            }
            switch (command.Param[0].ToLowerInvariant())
            {
                case "ch":
                    type = AdvObjectBase.ObjectType.Character;
                    return true;
                case "l2d":
                    type = AdvObjectBase.ObjectType.Live2D;
                    return true;
                case "sp":
                    type = AdvObjectBase.ObjectType.Sprite;
                    return true;
                case "emo":
                    type = AdvObjectBase.ObjectType.Emotional;
                    return true;
                case "ef":
                    type = AdvObjectBase.ObjectType.Effect;
                    return true;
                default:
                    return Enum.TryParse(command.Param[0], true, out type) && !char.IsDigit(command.Param[0][0]);
            }
        }

        // An error command when the id is not a number; whether the command is continual ("&" last) and
        // emergency ("!" last, shown without its transition).
        public static AdvCommandBase ValidateParameterOptions(AdvCommandBase command, AdvObjectBase.ObjectType type, out bool effectEmergency, out bool continual)
        {
            string last = command.Param[command.Param.Length - 1];
            continual = last == AdvCommandBase.ContinualCommandParameter;
            effectEmergency = last == "!";
            int id;
            if (!int.TryParse(command.Param[1], out id))
            {
                AdvCommandBase error = new AdvCommandBase(command);
                error.Type = AdvCommandBase.CommandType.ErrorCommand;
                error.ErrorMessage = "The object id is not a number.";
                return error;
            }
            return null;
        }

        // The built-in object commands: load, material, show, hide.
        internal static AdvCommandBase Parse(AdvCommandBase command)
        {
            AdvObjectBase.ObjectType type;
            if (!GetObjectType(command, out type))
            {
                return null;
            }
            bool emergency;
            bool continual;
            AdvCommandBase error = ValidateParameterOptions(command, type, out emergency, out continual);
            if (error != null)
            {
                return error;
            }
            switch (command.Param[2].ToLowerInvariant())
            {
                case "load":
                    return new AdvCommandObjectLoad(command, type, continual);
                case "material":
                    return new AdvCommandObjectMaterial(command, type, continual);
                case "show":
                case "hide":
                    return new AdvCommandObjectShow(command, type, continual);
                default:
                    AdvCommandBase unknown = new AdvCommandBase(command);
                    unknown.Type = AdvCommandBase.CommandType.Command;
                    return unknown;
            }
        }
    }
}
