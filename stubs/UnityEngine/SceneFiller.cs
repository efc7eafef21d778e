// Stands in for Unity's scene/prefab deserialisation: scenes and prefabs are not files here, so the serialized
// references of a script (public or [SerializeField] fields of UnityEngine object types) are filled as a scene
// would fill them: a blank placeholder object under the holder, named after the field (or as the Player's
// DesignerName says; a label in a frame of its own), holding a new component of the field's type, filled the
// same way (depth-limited). Within a scene, fields of the same type and name of the root and its parts meet at
// the same object (what lies within a part is its own), and a reference to the script of an object above is that script; each copy of a blank prefab has its own, and a field named for a prefab holds a blank prefab
// asset. Arrays and lists of components get the scene's components of that element type (a sub-scene's: its own),
// and those the scene leaves short (a designer's GameObject[] of frames, a prefab's own texts) are filled up with
// blank placeholders to DesignerLength elements, each with its own references, as are arrays of assets and an
// asset's arrays of serializable classes; null strings become "" and serializable classes are made, as Unity's
// deserialiser does. A sub-scene (saved inactive) is named after its script and stands on its own canvas.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class SceneFiller
    {
        private const int MaxDepth = 4;
        // The length of a designer-filled array: the game's eleven idols (SoundDM.GetIdolNameList), which per-idol
        // arrays hold (FavoriteIdolSelect.cells), and beyond every index the code reads (idolDetailText[9]).
        private const int DesignerLength = 11;
        private static readonly Dictionary<Type, Type> concreteTypes = new Dictionary<Type, Type>();
        private static Dictionary<string, Object> sceneObjects = new Dictionary<string, Object>();
        private static Component sceneRoot;
        private static readonly HashSet<GameObject> laidOut = new HashSet<GameObject>();
        private static readonly List<(object target, FieldInfo field, GameObject holder, int depth)> pendingLists = new List<(object, FieldInfo, GameObject, int)>();

        internal static void NewScene()
        {
            sceneObjects = new Dictionary<string, Object>();
            sceneRoot = null;
            laidOut.Clear();
            pendingLists.Clear();
        }

        internal static void FillScene(Component root)
        {
            sceneRoot = root;
            root.gameObject.placeholder = true;
            Fill(root, root.gameObject, 0);
            LayOut(root.gameObject, root.GetType(), 0);
            FillLists();
        }

        // An asset's serialized fields, made as on load: references to prefabs are blank prefab assets.
        internal static void FillAsset(Object asset)
        {
            Fill(asset, null, 1);
            pendingLists.Clear();
        }

        // A component asked of a placeholder (an asset's instance) that lacks it: a blank one, filled.
        internal static Component AddBlank(GameObject go, Type type)
        {
            Type concrete = Concrete(type);
            if (concrete == null)
            {
                return null;
            }
            Component c;
            PlayerLoop.BeginDeferred();
            try
            {
                c = PlayerLoop.AddComponent(go, concrete, true);
                Fill(c, go, 1);
                FillLists();
            }
            finally
            {
                PlayerLoop.EndDeferred();
            }
            // In a copy of a blank prefab it was in the prefab, so it woke when the copy was made.
            if (InBlankPrefabCopy(go))
            {
                PlayerLoop.WakeAsInstantiated(c);
            }
            return c;
        }

        private static void Fill(object target, GameObject holder, int depth)
        {
            foreach (FieldInfo f in SerializedFields.Of(target.GetType()))
            {
                if (SerializedFields.IsEngineType(f.DeclaringType))
                {
                    continue;
                }
                Type ft = f.FieldType;
                object current = f.GetValue(target);
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    Object o = current as Object;
                    if (o == null)
                    {
                        f.SetValue(target, MakeReference(ft, f.Name, holder, depth));
                    }
                    continue;
                }
                Type element = SerializedFields.ListElementType(ft);
                if (element != null)
                {
                    if (current == null)
                    {
                        current = ft.IsArray ? (object)Array.CreateInstance(element, 0) : Activator.CreateInstance(ft);
                        f.SetValue(target, current);
                    }
                    if ((typeof(Component).IsAssignableFrom(element) || element == typeof(GameObject)) && ((ICollection)current).Count == 0)
                    {
                        pendingLists.Add((target, f, holder, depth));
                    }
                    else if (ft.IsArray && typeof(Object).IsAssignableFrom(element) && ((ICollection)current).Count == 0 && Concrete(element) != null)
                    {
                        // a designer's array of assets (the sprites of the judgement texts): blank ones
                        Array assets = Array.CreateInstance(element, DesignerLength);
                        for (int i = 0; i < DesignerLength; i++)
                        {
                            assets.SetValue(MakeReference(element, f.Name + i, holder, depth), i);
                        }
                        f.SetValue(target, assets);
                    }
                    else if (holder == null && ft.IsArray && SerializedFields.IsSerializableClass(element) && ((ICollection)current).Count == 0 && depth + 1 < MaxDepth)
                    {
                        // an asset's designer data (a ScriptableObject's table of motions): blank entries
                        Array entries = Array.CreateInstance(element, DesignerLength);
                        for (int i = 0; i < DesignerLength; i++)
                        {
                            object entry = ObjectCloner.NewInstance(element);
                            Fill(entry, null, depth + 1);
                            entries.SetValue(entry, i);
                        }
                        f.SetValue(target, entries);
                    }
                    continue;
                }
                if (ft == typeof(string))
                {
                    if (current == null)
                    {
                        f.SetValue(target, string.Empty);
                    }
                    continue;
                }
                if (SerializedFields.IsSerializableClass(ft) && depth < MaxDepth)
                {
                    if (current == null)
                    {
                        current = ObjectCloner.NewInstance(ft);
                        f.SetValue(target, current);
                    }
                    Fill(current, holder, depth + 1);
                }
            }
            if (EngineHost.DesignerValues != null)
            {
                EngineHost.DesignerValues(target);
            }
        }

        private static Object MakeReference(Type type, string fieldName, GameObject holder, int depth, bool own = false)
        {
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                Type asset = Concrete(type);
                if (asset == null)
                {
                    return null;
                }
                Object blank = (Object)ObjectCloner.NewInstance(asset);
                blank.name = fieldName;
                blank.placeholder = true;
                if (depth + 1 < MaxDepth)
                {
                    // an asset's own serialized data (a ScriptableObject's arrays) is there, empty
                    Fill(blank, null, depth + 1);
                }
                return blank;
            }
            Type concrete = type == typeof(GameObject) ? type : Concrete(type);
            if (concrete == null)
            {
                return null;
            }
            // A field named for a prefab (cellPrefab) holds an asset, not an object of the scene.
            if (holder == null || fieldName.EndsWith("Prefab", StringComparison.Ordinal))
            {
                // named as its designer named it, where the Player knows (a list's cell prefab after its script)
                string prefabName = holder == null || EngineHost.DesignerName == null ? null
                    : EngineHost.DesignerName(PathOf(holder.transform) + "/" + char.ToUpperInvariant(fieldName[0]) + fieldName.Substring(1));
                Object prefab = AssetFactory.Blank(typeof(Transform).IsAssignableFrom(concrete) ? typeof(GameObject) : concrete, prefabName ?? fieldName);
                GameObject prefabObject = prefab as GameObject;
                return prefabObject != null && concrete != typeof(GameObject) ? prefabObject.transform : prefab;
            }
            string key = SubSceneScope(holder) + concrete.FullName + "/" + fieldName;
            Object existing;
            // References meet among the scene's root and its parts (sub-scenes); what lies within a part (a
            // sub-scene's next button, a list view's scroll rect) is that part's own, but for the sub-scenes.
            bool inScene = InSceneProper(holder);
            bool subSceneType = EngineHost.InactiveInScene != null && EngineHost.InactiveInScene.IsAssignableFrom(concrete);
            bool shared = inScene && depth <= 1 && (subSceneType || PartOf(holder) == null);
            // A reference to the scene's own root script (e.g. a controller's entry point) is the root itself.
            if (inScene && sceneRoot != null && type.Assembly != typeof(Object).Assembly && type.IsInstanceOfType(sceneRoot))
            {
                return sceneRoot;
            }
            // A reference to the script of an object above the holder (a dialog's part naming its dialog) is that script.
            for (Transform t = type.Assembly != typeof(Object).Assembly ? holder.transform.parent : null; t != null; t = t.parent)
            {
                Component owner = t.gameObject.components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
                if (owner != null)
                {
                    return owner;
                }
            }
            if (shared && sceneObjects.TryGetValue(key, out existing) && existing != null)
            {
                return existing;
            }
            // Named as a scene's designer would name it: the field's name, capitalised (splash -> "Splash"); a part
            // saved inactive (a sub-scene) after its script, as the root finds it by name (top -> "GachaTop").
            bool inactive = shared && EngineHost.InactiveInScene != null && EngineHost.InactiveInScene.IsAssignableFrom(concrete);
            string childName = inactive ? concrete.Name : char.ToUpperInvariant(fieldName[0]) + fieldName.Substring(1);
            // a name the scene's designer chose that the code cannot tell (a list's cell prefab after its script)
            string designed = EngineHost.DesignerName == null ? null : EngineHost.DesignerName(PathOf(holder.transform) + "/" + childName);
            GameObject child = new GameObject(designed ?? childName);
            child.placeholder = true;
            child.ownReferences = own;
            child.transform.SetParent(holder.transform, false);
            if (typeof(UI.Text).IsAssignableFrom(concrete))
            {
                // A label sits in its own frame (a badge, a balloon), which the code shows and hides through its parent.
                GameObject frame = new GameObject(child.name + "Frame");
                frame.placeholder = true;
                frame.transform.SetParent(holder.transform, false);
                child.transform.SetParent(frame.transform, false);
            }
            if (inactive)
            {
                // a sub-scene is laid out on its own canvas
                child.SetActive(false);
                PlayerLoop.AddComponent(child, typeof(Canvas), false);
            }
            Object made;
            if (concrete == typeof(GameObject))
            {
                made = child;
                LayOut(child, PathOf(child.transform), depth);
            }
            else if (typeof(Transform).IsAssignableFrom(concrete))
            {
                made = child.transform;
                LayOut(child, PathOf(child.transform), depth);
            }
            else
            {
                Component c = PlayerLoop.AddComponent(child, concrete, true);
                if (depth + 1 < MaxDepth)
                {
                    Fill(c, child, depth + 1);
                }
                LayOut(child, concrete, depth);
                made = c;
            }
            if (shared)
            {
                sceneObjects[key] = made;
            }
            return made;
        }

        // The objects the scene's designer laid under a placeholder (EngineHost.DesignerChildren; under the root, asked
        // by the root's type, e.g. "/Penguin.View.Card.EntryPoint"), each filled; a sub-scene saved inactive on its canvas;
        // an entry without a path is a script the designer put on the placeholder itself.
        private static void LayOut(GameObject holder, Type script, int depth)
        {
            // under the part whose script it is named after (the Idol scene's IdolSelect, not another scene's dropdown);
            // another placeholder is asked for by its path after a '/' (the Player names it with its parent)
            string path = sceneRoot != null && holder == sceneRoot.gameObject ? "/" + script.FullName
                : (script.Name == holder.name ? string.Empty : "/") + PathOf(holder.transform);
            LayOut(holder, path, depth);
        }

        // (Under a transform a field names, and in a prefab asset, by its asset path.)
        internal static void LayOut(GameObject holder, string path, int depth)
        {
            string[] laid = path == null || EngineHost.DesignerChildren == null ? null : EngineHost.DesignerChildren(path);
            foreach (string entry in laid ?? new string[0])
            {
                string[] parts = entry.Split(':');
                Transform parent = holder.transform;
                foreach (string name in parts[0].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Transform next = parent.Find(name);
                    if (next == null)
                    {
                        GameObject made = new GameObject(name);
                        made.placeholder = true;
                        made.transform.SetParent(parent, false);
                        next = made.transform;
                    }
                    parent = next;
                }
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(parts[1], false)).First(t => t != null);
                if (EngineHost.InactiveInScene != null && EngineHost.InactiveInScene.IsAssignableFrom(type))
                {
                    parent.gameObject.SetActive(false);
                    PlayerLoop.AddComponent(parent.gameObject, typeof(Canvas), false);
                }
                Component c = PlayerLoop.AddComponent(parent.gameObject, type, true);
                laidOut.Add(parent.gameObject);
                if (depth + 1 < MaxDepth)
                {
                    Fill(c, parent.gameObject, depth + 1);
                }
            }
        }

        private static void FillLists()
        {
            while (pendingLists.Count > 0)
            {
                (object target, FieldInfo f, GameObject holder, int depth) = pendingLists[0];
                pendingLists.RemoveAt(0);
                Type element = SerializedFields.ListElementType(f.FieldType);
                List<Object> found = new List<Object>();
                bool scene = element != typeof(GameObject) && (holder == null || InSceneProper(holder));
                GameObject part = PartOf(holder);
                foreach (GameObject go in scene ? PlayerLoop.AllGameObjects() : Enumerable.Empty<GameObject>())
                {
                    if (part != null && !Under(go.transform, part.transform))
                    {
                        continue;
                    }
                    foreach (Component c in go.components)
                    {
                        if (!c.destroyed && element.IsInstanceOfType(c) && !ReferenceEquals(c, target))
                        {
                            found.Add(c);
                        }
                    }
                }
                // a scene's list of its sub-scenes holds those it has, no blank ones; what the designer laid
                // (EngineHost.DesignerChildren) is the whole array
                bool subScenes = EngineHost.InactiveInScene != null && EngineHost.InactiveInScene.IsAssignableFrom(element);
                int? designed = EngineHost.DesignerArrayLength == null ? null : EngineHost.DesignerArrayLength(target.GetType().FullName + "." + f.Name);
                if (designed != null)
                {
                    found.Clear();
                }
                bool laid = found.Any(o => o is Component && laidOut.Contains(((Component)o).gameObject));
                for (int i = found.Count; i < (designed ?? DesignerLength) && holder != null && depth + 1 < MaxDepth && !subScenes && !laid; i++)
                {
                    Object blank = MakeReference(element, f.Name + i, holder, depth, true);
                    if (blank == null)
                    {
                        break;
                    }
                    found.Add(blank);
                }
                if (f.FieldType.IsArray)
                {
                    Array array = Array.CreateInstance(element, found.Count);
                    for (int i = 0; i < found.Count; i++)
                    {
                        array.SetValue(found[i], i);
                    }
                    f.SetValue(target, array);
                }
                else
                {
                    IList list = (IList)f.GetValue(target);
                    foreach (Object o in found)
                    {
                        list.Add(o);
                    }
                }
            }
        }

        // The sub-scene a holder lies in ("" outside any): each sub-scene has its own objects (two sub-scenes'
        // lists of the same field name are two lists).
        private static string SubSceneScope(GameObject holder)
        {
            GameObject part = PartOf(holder);
            return part == null ? string.Empty : part.GetInstanceID() + "|";
        }

        internal static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        // The scene part (a sub-scene saved inactive) that holds the object, or null: its arrays hold its own parts.
        private static GameObject PartOf(GameObject holder)
        {
            for (Transform t = holder == null || EngineHost.InactiveInScene == null ? null : holder.transform; t != null; t = t.parent)
            {
                if (t.gameObject.components.Any(c => EngineHost.InactiveInScene.IsInstanceOfType(c)))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static bool InBlankPrefabCopy(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.gameObject.prefabCopy)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool Under(Transform t, Transform ancestor)
        {
            while (t != null && t != ancestor)
            {
                t = t.parent;
            }
            return t != null;
        }

        // In a scene and not within a copy of a blank prefab (or a blank element of a designer's array), whose
        // references are its own.
        private static bool InSceneProper(GameObject holder)
        {
            bool shared = holder.InScene;
            for (Transform t = holder.transform; t != null && shared; t = t.parent)
            {
                shared = !t.gameObject.prefabCopy && !t.gameObject.ownReferences;
            }
            return shared;
        }

        // The concrete subtype of an abstract script type bearing the given name or full name (or, for a variant of a
        // prefab such as "ShopDialogItemZHS", the longest name it starts with, or the one name starting with it, as
        // "PrePay" holds PrePayPanel), or null.
        internal static Type NamedSubtype(Type type, string name)
        {
            Type[] candidates;
            try
            {
                candidates = type.Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                candidates = e.Types.Where(t => t != null).ToArray();
            }
            Type[] kinds = candidates.Where(t => type.IsAssignableFrom(t) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract).ToArray();
            Type exact = kinds.FirstOrDefault(t => t.Name == name || t.FullName == name);
            if (exact != null || type.IsInterface)
            {
                return exact;
            }
            Type[] longer = kinds.Where(t => t.Name.StartsWith(name, StringComparison.Ordinal)).ToArray();
            return kinds.Where(t => name.StartsWith(t.Name, StringComparison.Ordinal)).OrderByDescending(t => t.Name.Length).FirstOrDefault()
                ?? (longer.Length == 1 ? longer[0] : null);
        }

        // The type to make for a field: the type itself when it can be made, else a known engine stand-in
        // (Texture -> Texture2D, Graphic -> Image, ...), else the first concrete subclass in its assembly.
        internal static Type Concrete(Type type)
        {
            Type found;
            if (concreteTypes.TryGetValue(type, out found))
            {
                return found;
            }
            if (!type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters)
            {
                found = type;
            }
            else if (type == typeof(Texture))
            {
                found = typeof(Texture2D);
            }
            else if (type == typeof(UI.Graphic) || type == typeof(UI.MaskableGraphic))
            {
                found = typeof(UI.Image);
            }
            else if (type == typeof(Renderer))
            {
                found = typeof(MeshRenderer);
            }
            else if (!type.IsInterface)
            {
                Type[] candidates;
                try
                {
                    candidates = type.Assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    candidates = e.Types.Where(t => t != null).ToArray();
                }
                found = candidates
                    .Where(t => type.IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
                    .OrderBy(t => t.FullName, StringComparer.Ordinal)
                    .FirstOrDefault();
            }
            concreteTypes[type] = found;
            return found;
        }
    }
}
