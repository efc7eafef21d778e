// Stands in for Unity's UnityEngine.SceneManagement.Scene: a loaded scene, known by its name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly int sceneHandle;

        internal Scene(int handle)
        {
            this.sceneHandle = handle;
        }

        public string name
        {
            get { return SceneManager.NameOf(this.sceneHandle); }
        }
    }
}
