/*
 * Pairs a required sub-scene description with an optional parameter. After construction only the
 * parameter can change, and ToString prints it as empty when it is null.
 */
namespace Penguin.View
{
    public class SubScene
    {
        public SubScene(SubSceneInfo info, object param = null)
        {
            PeLogger.Assert(info != null, "info shouldn't be null");
            this.Info = info;
            this.Param = param;
        }

        public SubSceneInfo Info { get; private set; }

        public object Param { get; private set; }

        public void UpdateParam(object param)
        {
            this.Param = param;
        }

        public override string ToString()
        {
            return string.Format("[Scene: {0}, SubScene: {1}, Parameter: {2}]", this.Info.SceneName, this.Info.SubSceneName, this.Param == null ? string.Empty : this.Param.ToString());
        }
    }
}
