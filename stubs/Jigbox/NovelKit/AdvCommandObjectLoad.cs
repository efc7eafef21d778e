// Stands in for Jigbox.NovelKit.AdvCommandObjectLoad: "type<TAB>id<TAB>load<TAB>resource" makes the object when
// it is new and loads its resource ("empty" for none).
namespace Jigbox.NovelKit
{
    public class AdvCommandObjectLoad : AdvObjectCommandBase, IAdvCommandGraphicResource
    {
        protected const string ResourceEmpth = "empty";

        public AdvCommandObjectLoad(AdvCommandBase command, AdvObjectBase.ObjectType objectType, bool isSub = false) : base(command, objectType, isSub)
        {
        }

        public virtual string GraphicResource
        {
            get { return this.ResourcePathParam == ResourceEmpth ? string.Empty : this.objectType + AdvScriptParams.Delimiter[0].ToString() + this.ResourcePathParam; }
        }

        protected override int MinParameterCount
        {
            get { return 4; }
        }

        protected string ResourcePathParam
        {
            get { return this.Param.Length > 3 ? this.Param[3] : ResourceEmpth; }
        }

        protected override AdvObjectBase Target(AdvMainEngine engine)
        {
            return engine.ObjectManager.GetOrCreate(this.objectType, this.ObjectId);
        }

        protected override void CommandProcess(AdvMainEngine engine, AdvObjectBase obj)
        {
            if (this.ResourcePathParam != ResourceEmpth)
            {
                obj.LoadResource(engine.Loader, this.ResourcePathParam);
            }
        }
    }
}
