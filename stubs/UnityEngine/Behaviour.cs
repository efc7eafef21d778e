// Stands in for Unity's UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return this.enabledValue; }
            set
            {
                if (this.enabledValue == value)
                {
                    return;
                }
                bool was = this.isActiveAndEnabled;
                this.enabledValue = value;
                PlayerLoop.EnabledChanged(this, was);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return !this.destroyed && this.enabledValue && this.owner != null && this.owner.activeInHierarchy; }
        }
    }
}
