// Stands in for Jigbox.NovelKit.AdvCommandObjectMaterial: "type<TAB>id<TAB>material<TAB>name" sets the object's
// material ("default" for none).
using UnityEngine;

namespace Jigbox.NovelKit
{
    public class AdvCommandObjectMaterial : AdvObjectCommandBase, IAdvCommandGraphicResource
    {
        protected const string MaterialDefault = "default";

        public AdvCommandObjectMaterial(AdvCommandBase command, AdvObjectBase.ObjectType objectType, bool isSub = false) : base(command, objectType, isSub)
        {
        }

        public virtual string GraphicResource
        {
            get { return string.Empty; }
        }

        protected override int MinParameterCount
        {
            get { return 4; }
        }

        protected string MaterialParam
        {
            get { return this.Param.Length > 3 ? this.Param[3] : MaterialDefault; }
        }

        protected override void CommandProcess(AdvMainEngine engine, AdvObjectBase obj)
        {
            obj.Material = this.MaterialParam == MaterialDefault ? null : engine.Loader.Load<Material>(this.MaterialParam, null);
        }
    }
}
