// Stands in for NovelKit's object show/hide commands: "type<TAB>id<TAB>show|hide" shows or hides the object.
namespace Jigbox.NovelKit
{
    internal sealed class AdvCommandObjectShow : AdvObjectCommandBase
    {
        internal AdvCommandObjectShow(AdvCommandBase command, AdvObjectBase.ObjectType objectType, bool isSub) : base(command, objectType, isSub)
        {
        }

        protected override void CommandProcess(AdvMainEngine engine, AdvObjectBase obj)
        {
            if (this.Param[2].ToLowerInvariant() == "show")
            {
                obj.Show();
            }
            else
            {
                obj.Hide();
            }
        }
    }
}
