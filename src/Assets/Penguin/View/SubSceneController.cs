/*
 * Manages a serialized set of sub-scene objects within one scene. Entries are matched by
 * GameObject name, and being active in the hierarchy marks the current one. Initialize hides every
 * entry. ActivateSubScene turns on the named entry and hides and unloads the others. The lookup
 * and background methods then read whichever entry comes first in array order.
 */
namespace Penguin.View
{
    using System.Linq;
    using UnityEngine;

    public class SubSceneController : MonoBehaviour
    {
        [SerializeField]
        private SubSceneBase[] subScenes;

        public void Initialize()
        {
            // Hiding here does not call OnUnload, unlike switching in ActivateSubScene.
            foreach (SubSceneBase subSceneBase in subScenes)
            {
                if (subSceneBase.gameObject.activeInHierarchy)
                {
                    subSceneBase.gameObject.SetActive(false);
                }
            }
        }

        public void ActivateSubScene(SubScene subScene)
        {
            string subSceneName = subScene.Info.SubSceneName;
            foreach (SubSceneBase go in this.subScenes)
            {
                // Every entry whose name matches is activated, so duplicate names activate
                // several; an unknown name only hides the rest.
                if (go.name == subSceneName)
                {
                    go.gameObject.SetActive(true);
                }
                else if (go.gameObject.activeInHierarchy)
                {
                    // Only entries that were active get OnUnload, called after they are hidden;
                    // inactive ones are left alone.
                    go.gameObject.SetActive(false);
                    go.OnUnload();
                }
            }
        }

        public SubSceneBase GetActiveSubScene()
        {
            // Returns the first active entry in array order, or null when none is active.
            foreach (SubSceneBase subSceneBase in subScenes)
            {
                if (subSceneBase.gameObject.activeInHierarchy)
                {
                    return subSceneBase;
                }
            }
            return null;
        }

        public SubSceneBase GetSubSceneBaseByName(string subSceneName)
        {
            foreach (SubSceneBase subSceneBase in subScenes)
            {
                if (subSceneBase.name == subSceneName)
                {
                    return subSceneBase;
                }
            }
            return null;
        }

        public bool IsValidSubSceneName(string subSceneName)
        {
            // A missing or empty array is logged and rejected before any name is compared.
            if (subScenes == null || subScenes.Length == 0)
            {
                PeLogger.Error("Cannot find any sub-scene");
                return false;
            }
            if (!subScenes.Any((SubSceneBase x) => x.name == subSceneName))
            {
                PeLogger.Error("Unrecognized subSceneName");
                return false;
            }
            return true;
        }

        public SubSceneBase[] GetSubScenes()
        {
            return subScenes;
        }

        public void SetupBackgroundImage(BackgroundController bgController, Texture2D defaultImage)
        {
            if (bgController == null)
            {
                return;
            }
            Texture2D image = null;
            foreach (SubSceneBase subSceneBase in subScenes)
            {
                // The image comes from the first active entry; if none is active or its image is
                // null, the default texture is set instead.
                if (subSceneBase.gameObject.activeInHierarchy)
                {
                    image = subSceneBase.BackgroundImage;
                    break;
                }
            }
            if (image != null)
            {
                bgController.SetImage(image);
            }
            else
            {
                bgController.SetImage(defaultImage);
            }
        }
    }
}
