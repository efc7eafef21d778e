// Stands in for the NovelKit object manager: the stage's objects by type and id; an object is made from the
// prefab of its kind (AdvObjectLive2D for characters, AdvObjectAnimator for effects, AdvObject2D otherwise)
// the first time a command loads it.
using System.Collections.Generic;
using UnityEngine;

namespace Jigbox.NovelKit
{
    public class AdvObjectManager
    {
        private readonly Dictionary<AdvObjectBase.ObjectType, Dictionary<int, AdvObjectBase>> objects = new Dictionary<AdvObjectBase.ObjectType, Dictionary<int, AdvObjectBase>>();
        private readonly AdvMainEngine engine;

        public AdvObjectManager(AdvMainEngine engine)
        {
            this.engine = engine;
        }

        public List<AdvObjectBase> GetByType(AdvObjectBase.ObjectType type)
        {
            Dictionary<int, AdvObjectBase> byId;
            return this.objects.TryGetValue(type, out byId) ? new List<AdvObjectBase>(byId.Values) : new List<AdvObjectBase>();
        }

        public AdvObjectBase GetById(AdvObjectBase.ObjectType type, int id)
        {
            Dictionary<int, AdvObjectBase> byId;
            AdvObjectBase found;
            return this.objects.TryGetValue(type, out byId) && byId.TryGetValue(id, out found) ? found : null;
        }

        internal AdvObjectBase GetOrCreate(AdvObjectBase.ObjectType type, int id)
        {
            AdvObjectBase found = this.GetById(type, id);
            if (found != null)
            {
                return found;
            }
            string name = PrefabName(type);
            System.Type componentType = PrefabScripts.Named(name, typeof(AdvObjectBase));
            if (componentType == null)
            {
                Debug.LogError("NovelKit: no object type " + name);
                return null;
            }
            string path = this.engine.Settings.EngineSetting.PrefabPathPrefix + name;
            GameObject prefab = null;
            if (this.engine.Loader != null)
            {
                try
                {
                    prefab = this.engine.Loader.Load<GameObject>(path, null);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            if (prefab == null)
            {
                prefab = Resources.Load<GameObject>(path);
            }
            GameObject go = Object.Instantiate(prefab, this.engine.transform, false);
            go.name = type + "_" + id;
            AdvObjectBase made = (AdvObjectBase)go.GetComponent(componentType);
            made.Init(id, type, this.engine.Settings.ObjectSetting.Get(type));
            Dictionary<int, AdvObjectBase> byId;
            if (!this.objects.TryGetValue(type, out byId))
            {
                byId = new Dictionary<int, AdvObjectBase>();
                this.objects[type] = byId;
            }
            byId[id] = made;
            return made;
        }

        private static string PrefabName(AdvObjectBase.ObjectType type)
        {
            switch (type)
            {
                case AdvObjectBase.ObjectType.Character:
                case AdvObjectBase.ObjectType.Live2D:
                    return "AdvObjectLive2D";
                case AdvObjectBase.ObjectType.Effect:
                    return "AdvObjectAnimator";
                default:
                    return "AdvObject2D";
            }
        }
    }
}
