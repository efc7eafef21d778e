/*
 * Turns generic script commands into game-specific ones. Parse first tries object commands
 * (motion, maskfade, loadmask, load, material) on objects recognised by AdvObjectCommandParser. It
 * then tries sound, window, fade and loadwait, and finally retries text or error commands as
 * AdvCommandText. Load and loadmask commands record an object key, and both lists are cleared at
 * each text line, error or loadwait.
 */
using Jigbox.NovelKit;
using System.Collections.Generic;

namespace Penguin.View.Story
{
    public class AdvPenguinCommandParser : IAdvCustomCommandParser
    {
        public const string CommandObjectMotion = "motion";

        public const string CommandObjectLoadMask = "loadmask";

        public const string CommandObjectMaskFade = "maskfade";

        public const string CommandLoadWait = "loadwait";

        /// <summary>
        /// Keys are Param[0] joined with Param[1], e.g. "chara" and "1" give "chara1"; the shown
        /// code only adds and clears them.
        /// </summary>
        private List<string> showLockObjectIds = new List<string>();

        private List<string> maskLockObjectIds = new List<string>();

        public AdvPenguinCommandParser()
        {
        }

        public AdvCommandBase Parse( AdvCommandBase commandBase )
        {
            // Clearing here limits the lists to loads issued since the last text or error line.
            if ( commandBase.Type == AdvCommandBase.CommandType.Text ||
                 commandBase.Type == AdvCommandBase.CommandType.ErrorCommand )
            {
                showLockObjectIds.Clear();
                maskLockObjectIds.Clear();
            }

            AdvCommandBase command = ParseObject( commandBase );
            if ( command != null )
            {
                return command;
            }
            command = ParseOther( commandBase );

            return command;
        }

        /// <summary>
        /// オブジェクト系コマンドのパース処理
        /// </summary>
        /// <returns> パースに成功した場合、AdvCommandBaseを返す </returns>
        /// <param name="commandBase"> 元のコマンドインスタンス </param>
        protected AdvCommandBase ParseObject( AdvCommandBase commandBase )
        {
            AdvObjectBase.ObjectType objectType;
            // Returning null here makes Parse fall through to ParseOther.
            if ( !AdvObjectCommandParser.GetObjectType( commandBase, out objectType ) )
            {
                return null;
            }

            bool continual;
            bool effectEmergency;
            // errorCommand is reused as the result; a validation error is returned as is.
            AdvCommandBase errorCommand = AdvObjectCommandParser.ValidateParameterOptions( commandBase, objectType, out effectEmergency, out continual );
            if ( errorCommand != null )
            {
                return errorCommand;
            }

            // Param[2] is the object sub-command; an unknown one leaves null, so Parse then tries
            // ParseOther.
            switch ( commandBase.Param [ 2 ] )
            {
                case CommandObjectMotion:
                    errorCommand = new AdvCommandObjectMotion( commandBase, objectType, continual );
                    break;
                case CommandObjectMaskFade:
                    errorCommand = new AdvCommandObjectMaskFade( commandBase, objectType, continual );
                    break;
                case CommandObjectLoadMask:
                    maskLockObjectIds.Add( commandBase.Param [ 0 ] + commandBase.Param [ 1 ] );
                    errorCommand = new AdvCommandObjectLoadMask( commandBase, objectType, continual );
                    break;
                case "load":
                    showLockObjectIds.Add( commandBase.Param [ 0 ] + commandBase.Param [ 1 ] );
                    errorCommand = new AdvCommandObjectLoad( commandBase, objectType, continual );
                    break;
                case "material":
                    errorCommand = new AdvCommandObjectMaterial( commandBase, objectType, continual );
                    break;
            }

            return errorCommand;
        }

        protected AdvCommandBase ParseOther( AdvCommandBase commandBase )
        {
            // Param[0] is the command name; unmatched names keep the original command for the text
            // check below.
            switch ( commandBase.Param [ 0 ] )
            {
                case "sound":
                    commandBase = new AdvCommandSound( commandBase );
                    break;
                case "window":
                    commandBase = new AdvCommandWindow( commandBase );
                    break;
                case "fade":
                    commandBase = new AdvCommandFade( commandBase );
                    break;
                case CommandLoadWait:
                    showLockObjectIds.Clear();
                    maskLockObjectIds.Clear();
                    commandBase = new AdvCommandLoadWait( commandBase );
                    break;
            }

            // Error commands are retried too, including ones such as "window foo" built just
            // above. The text version is kept only if its own validation passes, otherwise the
            // original is returned.
            if ( commandBase.Type == AdvCommandBase.CommandType.Text ||
                 commandBase.Type == AdvCommandBase.CommandType.ErrorCommand )
            {
                var result = new AdvCommandText( commandBase );
                if ( result.Type != AdvCommandBase.CommandType.ErrorCommand )
                {
                    commandBase = result;
                }
            }

            return commandBase;
        }
    }
}
