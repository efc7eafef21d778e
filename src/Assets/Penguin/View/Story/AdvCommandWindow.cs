/*
 * Builds a window command that shows, hides or shakes the message window. The constructor picks
 * the action once from ShowParam and stores it as a delegate, so Execute only invokes it and
 * returns true. A shake accepts an optional time in the third parameter and uses 1.0 when it is
 * absent.
 */
using Jigbox.NovelKit;

namespace Penguin.View.Story
{
    public class AdvCommandWindow : Jigbox.NovelKit.AdvCommandWindow
    {
        private const string Shake = "shake";

        private System.Action<Jigbox.NovelKit.AdvMainEngine> executeAction;

        public AdvCommandWindow( Jigbox.NovelKit.AdvCommandBase command )
            : base( command )
        {
            Type = Jigbox.NovelKit.AdvCommandBase.CommandType.Command;

            // The lambda captures this variable, so a parsed value replaces the default when the
            // shake runs; a failed TryParse leaves it at 0.
            float defaultShakeValue = 1.0f;
            switch ( ShowParam )
            {
                case Show:
                    executeAction = ( i ) => i.UIManager.ShowWindow();
                    break;

                case Hide:
                    executeAction = ( i ) => i.UIManager.HideWindow();
                    break;

                case Shake:

                    // Parsing happens only with exactly three parameters, e.g. "window shake 0.5"
                    // shakes for 0.5; "window shake" keeps 1.0.
                    if ( ( Param.Length == MaxParameterCount ) &&
                         !float.TryParse( Param [ 2 ], out defaultShakeValue ) )
                    {
                        Type = Jigbox.NovelKit.AdvCommandBase.CommandType.ErrorCommand;
                        ErrorMessage = "第3パラメータが不正です。\nwindow shake {time}";
                    }

                    executeAction = ( i ) => ( ( AdvUIManager )i.UIManager ).ShakeWindow( defaultShakeValue );

                    break;

                default:
                    Type = Jigbox.NovelKit.AdvCommandBase.CommandType.ErrorCommand;
                    ErrorMessage = "表示状態の指定が不正です。";
                    break;
            }
        }

        protected override int MaxParameterCount
        {
            // Caps the command at name, mode and one shake time.
            get { return 3; }
        }

        public override bool Execute( Jigbox.NovelKit.AdvMainEngine engine )
        {
            executeAction.Invoke( engine );

            return true;
        }
    }
}
