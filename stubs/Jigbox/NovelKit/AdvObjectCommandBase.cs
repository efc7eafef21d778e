// Stands in for Jigbox.NovelKit.AdvObjectCommandBase: a command on a stage object (Param[1] its id); Execute
// finds the object and runs CommandProcess on it.
using UnityEngine;

namespace Jigbox.NovelKit
{
    public abstract class AdvObjectCommandBase : AdvCommandBase
    {
        protected AdvObjectBase.ObjectType objectType;

        protected bool isContinual;

        protected AdvObjectCommandBase(AdvCommandBase command, AdvObjectBase.ObjectType objectType, bool isSub = false) : base(command)
        {
            this.objectType = objectType;
            this.isContinual = isSub;
            this.Type = CommandType.Command;
            this.IsValidParameterCount();
        }

        protected override int MinParameterCount
        {
            get { return 3; }
        }

        protected int ObjectId
        {
            get
            {
                int id;
                int.TryParse(this.Param[1], out id);
                return id;
            }
        }

        public override bool Execute(AdvMainEngine engine)
        {
            if (this.Type == CommandType.ErrorCommand)
            {
                return base.Execute(engine);
            }
            AdvObjectBase obj = this.Target(engine);
            if (obj == null)
            {
                Debug.LogError("NovelKit: no object " + this.objectType + " " + this.ObjectId + " (load it first)\n" + AdvScriptParams.Join(this.Param));
                return true;
            }
            this.CommandProcess(engine, obj);
            return true;
        }

        protected virtual AdvObjectBase Target(AdvMainEngine engine)
        {
            return engine.ObjectManager.GetById(this.objectType, this.ObjectId);
        }

        protected abstract void CommandProcess(AdvMainEngine engine, AdvObjectBase obj);
    }
}
