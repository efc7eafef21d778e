// Stands in for Unity's UnityEngine.GameObject: a named node of the scene holding components, with its own
// active state; its transform is always a RectTransform, so UI code may ask for either.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool dontDestroyOnLoad;
        internal bool asset;
        // The copy of a blank prefab asset: what it is asked for is its own, not met with the scene's.
        internal bool prefabCopy;
        // A blank element of a designer's array: its references are its own too.
        internal bool ownReferences;
        internal int sceneHandle;
        private RectTransform rectTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            this.sceneHandle = SceneManagement.SceneManager.CurrentHandle;
            this.rectTransform = new RectTransform();
            this.rectTransform.AttachTo(this);
            this.components.Add(this.rectTransform);
            PlayerLoop.Register(this);
            if (components != null)
            {
                foreach (Type t in components)
                {
                    this.AddComponent(t);
                }
            }
        }

        // False for a prefab asset and its children: they are not in a scene (never woken, updated or found).
        internal bool InScene
        {
            get { return !this.rectTransform.root.gameObject.asset; }
        }

        public Transform transform
        {
            get { return this.rectTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer { get; set; }

        public string tag { get; set; }

        public SceneManagement.Scene scene
        {
            get { return new SceneManagement.Scene(this.sceneHandle); }
        }

        public bool activeSelf
        {
            get { return this.activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (this.destroyed)
                {
                    return false;
                }
                Transform t = this.rectTransform;
                while (t != null)
                {
                    if (!t.gameObject.activeSelfValue)
                    {
                        return false;
                    }
                    t = t.parentTransform;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (this.activeSelfValue == value || this.destroyed)
            {
                return;
            }
            bool wasActive = this.activeInHierarchy;
            this.activeSelfValue = value;
            bool isActive = this.activeInHierarchy;
            if (wasActive != isActive)
            {
                PlayerLoop.HierarchyActivationChanged(this, isActive);
            }
        }

        public Component AddComponent(Type componentType)
        {
            return PlayerLoop.AddComponent(this, componentType, true);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)this.AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in this.components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            if (this.placeholder && (type.IsInterface || typeof(Component).IsAssignableFrom(type) && type.IsAbstract))
            {
                // A prefab holds the script it is named after (CommonDialog(Clone) asked for its dialog Base,
                // ShopItem(Clone) for its ICell), else the kind a field of that type would get (a BaseButton is a
                // SimpleButton; a script its designer named otherwise, after EngineHost.DesignerName).
                string prefab = this.name.Replace("(Clone)", string.Empty);
                string designed = EngineHost.DesignerName == null ? null : EngineHost.DesignerName("/" + prefab);
                type = SceneFiller.NamedSubtype(type, designed ?? prefab) ?? SceneFiller.Concrete(type);
            }
            if (this.placeholder && type != null && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
            {
                // of the kind its designer gave it, where the Player knows (the present box's list)
                string designed = EngineHost.DesignerName == null ? null : EngineHost.DesignerName(SceneFiller.PathOf(this.transform) + "/" + type.Name);
                Type kind = designed == null ? null : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetTypes().FirstOrDefault(t => t.Name == designed && type.IsAssignableFrom(t))).FirstOrDefault(t => t != null);
                return SceneFiller.AddBlank(this, kind ?? type);
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)this.GetComponent(typeof(T));
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in this.components)
            {
                if (!c.destroyed && c.GetType().Name == type)
                {
                    return c;
                }
            }
            return null;
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in this.components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        public T[] GetComponents<T>()
        {
            return Cast<T>(this.GetComponents(typeof(T)));
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(this.GetComponents<T>());
        }

        public Component GetComponentInChildren(Type type)
        {
            return this.GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (includeInactive || this.activeInHierarchy)
            {
                foreach (Component c in this.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        return c;
                    }
                }
            }
            foreach (Transform child in this.rectTransform.children)
            {
                Component found = child.gameObject.GetComponentInChildren(type, includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            if (this.placeholder && (includeInactive || this.activeInHierarchy))
            {
                Component blank = this.GetComponent(type);
                if (blank != null)
                {
                    return blank;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)this.GetComponentInChildren(typeof(T), false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)this.GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            this.CollectInChildren(type, includeInactive, list);
            return list.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return this.GetComponentsInChildren(type, false);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return Cast<T>(this.GetComponentsInChildren(typeof(T), false));
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Cast<T>(this.GetComponentsInChildren(typeof(T), includeInactive));
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(this.GetComponentsInChildren<T>(includeInactive));
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            this.GetComponentsInChildren<T>(false, results);
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !this.activeInHierarchy)
            {
                return;
            }
            if (this.placeholder && this.prefabCopy && this.name.Replace("(Clone)", string.Empty) == type.Name)
            {
                // a copy of a blank prefab holds the script it is named after (DeckGroup's CardThumbnailLarge slots)
                this.GetComponent(type);
            }
            foreach (Component c in this.components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    list.Add(c);
                }
            }
            foreach (Transform child in this.rectTransform.children)
            {
                child.gameObject.CollectInChildren(type, includeInactive, list);
            }
        }

        public Component GetComponentInParent(Type type)
        {
            Transform t = this.rectTransform;
            while (t != null)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    foreach (Component c in t.gameObject.components)
                    {
                        if (!c.destroyed && type.IsInstanceOfType(c))
                        {
                            return c;
                        }
                    }
                }
                t = t.parentTransform;
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)this.GetComponentInParent(typeof(T));
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            Transform t = this.rectTransform;
            while (t != null)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    foreach (Component c in t.gameObject.components)
                    {
                        if (!c.destroyed && type.IsInstanceOfType(c))
                        {
                            list.Add(c);
                        }
                    }
                }
                t = t.parentTransform;
            }
            return list.ToArray();
        }

        public T[] GetComponentsInParent<T>()
        {
            return Cast<T>(this.GetComponentsInParent(typeof(T), false));
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            return Cast<T>(this.GetComponentsInParent(typeof(T), includeInactive));
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            string path = name.TrimStart('/');
            string[] parts = path.Split('/');
            foreach (GameObject go in PlayerLoop.AllGameObjects())
            {
                if (go.transform.parentTransform != null || !go.activeInHierarchy)
                {
                    continue;
                }
                if (go.name == parts[0])
                {
                    if (parts.Length == 1)
                    {
                        return go;
                    }
                    Transform t = go.transform.Find(path.Substring(parts[0].Length + 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
            }
            if (name.StartsWith("/") || parts.Length > 1)
            {
                return null;
            }
            foreach (GameObject go in PlayerLoop.AllGameObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        internal static T[] Cast<T>(Component[] found)
        {
            T[] result = new T[found.Length];
            for (int i = 0; i < found.Length; i++)
            {
                result[i] = (T)(object)found[i];
            }
            return result;
        }
    }
}
