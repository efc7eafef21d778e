// Stands in for Unity's native player loop: keeps the live GameObjects, sends the script messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), runs coroutines and destroys objects
// at the end of the frame. The host drives it through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<Component> unborn = new List<Component>();
        private static int deferDepth;
        private static bool quitSent;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static List<GameObject> AllGameObjects()
        {
            List<GameObject> live = new List<GameObject>(objects.Count);
            foreach (GameObject go in objects)
            {
                if (!go.destroyed && go.InScene)
                {
                    live.Add(go);
                }
            }
            return live;
        }

        // While deferred, new components are not sent Awake/OnEnable until EndDeferred (fields are filled first,
        // as Unity deserialises a scene or prefab before waking it).
        internal static void BeginDeferred()
        {
            deferDepth++;
        }

        internal static void EndDeferred()
        {
            deferDepth--;
            if (deferDepth > 0)
            {
                return;
            }
            List<Component> born = new List<Component>(unborn);
            unborn.Clear();
            foreach (Component c in born)
            {
                c.unborn = false;
            }
            foreach (Component c in born)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && !mb.awoken && mb.owner.activeInHierarchy && mb.owner.InScene)
                {
                    Awake(mb);
                }
            }
        }

        // A scene's root script is woken after the objects the scene holds for it, as Unity has them all awake
        // before the entry point's Awake starts the scene with them.
        internal static void WakeLast(Component c)
        {
            if (unborn.Remove(c))
            {
                unborn.Add(c);
            }
        }

        internal static Component AddComponent(GameObject go, Type type, bool withRequirements)
        {
            if (type == null || go.destroyed)
            {
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go.transform;
            }
            if (withRequirements)
            {
                foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    {
                        if (required != null && go.GetComponent(required) == null)
                        {
                            // an abstract requirement is met by a concrete kind of it, as the scene's object holds
                            AddComponent(go, required.IsAbstract ? SceneFiller.Concrete(required) : required, true);
                        }
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.AttachTo(go);
            go.components.Add(c);
            if (deferDepth > 0)
            {
                c.unborn = true;
                unborn.Add(c);
                return c;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && go.activeInHierarchy && go.InScene)
            {
                Awake(mb);
            }
            return c;
        }

        // A script that a copy of a blank prefab is found to hold woke with the copy, active or not since.
        internal static void WakeAsInstantiated(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !mb.destroyed && !mb.awoken && mb.owner.InScene)
            {
                Awake(mb);
            }
        }

        private static void Awake(MonoBehaviour mb)
        {
            mb.awoken = true;
            MessageTable.Send(mb, "Awake", null);
            if (mb.isActiveAndEnabled)
            {
                Enable(mb);
            }
        }

        private static void Enable(MonoBehaviour mb)
        {
            MessageTable.Send(mb, "OnEnable", null);
            if (!mb.started && !pendingStart.Contains(mb))
            {
                pendingStart.Add(mb);
            }
        }

        private static void CollectSubtree(GameObject go, bool throughInactive, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children)
            {
                if (throughInactive || child.gameObject.activeSelfValue)
                {
                    CollectSubtree(child.gameObject, throughInactive, list);
                }
            }
        }

        private static List<MonoBehaviour> Behaviours(GameObject go)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Component c in go.components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && !mb.unborn)
                {
                    list.Add(mb);
                }
            }
            return list;
        }

        internal static void HierarchyActivationChanged(GameObject go, bool active)
        {
            if (!go.InScene)
            {
                return;
            }
            List<GameObject> subtree = new List<GameObject>();
            CollectSubtree(go, false, subtree);
            foreach (GameObject node in subtree)
            {
                foreach (MonoBehaviour mb in Behaviours(node))
                {
                    if (mb.destroyed || node.activeInHierarchy != active)
                    {
                        continue;
                    }
                    if (active)
                    {
                        if (!mb.awoken)
                        {
                            Awake(mb);
                        }
                        else if (mb.enabledValue)
                        {
                            Enable(mb);
                        }
                    }
                    else
                    {
                        StopAllCoroutines(mb);
                        if (mb.awoken && mb.enabledValue)
                        {
                            MessageTable.Send(mb, "OnDisable", null);
                        }
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool wasActiveAndEnabled)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.unborn || !mb.awoken)
            {
                return;
            }
            bool now = mb.isActiveAndEnabled;
            if (now && !wasActiveAndEnabled)
            {
                Enable(mb);
            }
            else if (!now && wasActiveAndEnabled)
            {
                MessageTable.Send(mb, "OnDisable", null);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started: the routine is null");
                return null;
            }
            if (owner.destroyed || !owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == (object)owner && ((routine != null && c.routine == routine) || c == (object)coroutine))
                {
                    c.finished = true;
                }
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == (object)owner)
                {
                    c.finished = true;
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.finished)
                {
                    continue;
                }
                if (c.owner.destroyed || !c.owner.owner.activeInHierarchy)
                {
                    c.finished = true;
                    continue;
                }
                if (c.IsReady(endOfFrame))
                {
                    c.Step();
                }
            }
            coroutines.RemoveAll(c => c.finished);
        }

        private static void RunStarts()
        {
            bool progressed = true;
            while (progressed)
            {
                progressed = false;
                foreach (MonoBehaviour mb in pendingStart.ToArray())
                {
                    if (mb.destroyed || mb.started)
                    {
                        pendingStart.Remove(mb);
                        continue;
                    }
                    if (!mb.isActiveAndEnabled)
                    {
                        continue;
                    }
                    pendingStart.Remove(mb);
                    mb.started = true;
                    progressed = true;
                    MessageTable.Send(mb, "Start", null);
                }
            }
        }

        private static void SendToAll(string message)
        {
            foreach (GameObject go in AllGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (MonoBehaviour mb in Behaviours(go))
                {
                    if (mb.started && mb.isActiveAndEnabled)
                    {
                        MessageTable.Send(mb, message, null);
                    }
                }
            }
        }

        internal static void RunFrame()
        {
            Time.Advance();
            Input.BeginFrame();
            RunStarts();
            SendToAll("FixedUpdate");
            SendToAll("Update");
            RunCoroutines(false);
            Animator.SendEndEvents();
            RunStarts();
            SendToAll("LateUpdate");
            UI.Graphic.UpdateCanvases();
            RunCoroutines(true);
            ProcessDestroyQueue();
            SceneManagement.SceneManager.ProcessPendingLoad();
            if (Application.isQuitting)
            {
                SendQuit();
            }
        }

        // OnApplicationQuit once to every awoken script (at quit, and when the host resets the engine).
        private static void SendQuit()
        {
            if (!quitSent)
            {
                quitSent = true;
                foreach (GameObject go in AllGameObjects())
                {
                    foreach (MonoBehaviour mb in Behaviours(go))
                    {
                        if (mb.awoken)
                        {
                            MessageTable.Send(mb, "OnApplicationQuit", null);
                        }
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void ProcessDestroyQueue()
        {
            List<KeyValuePair<Object, float>> due = destroyQueue.FindAll(p => p.Value <= Time.time);
            destroyQueue.RemoveAll(p => p.Value <= Time.time);
            foreach (KeyValuePair<Object, float> p in due)
            {
                DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed || obj.destroying)
            {
                return;
            }
            obj.destroying = true;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (component is Transform)
            {
                go = component.gameObject;
                component = null;
            }
            if (go != null)
            {
                DestroyGameObject(go);
            }
            else if (component != null)
            {
                MonoBehaviour mb = component as MonoBehaviour;
                if (mb != null && !mb.unborn)
                {
                    if (mb.awoken && mb.isActiveAndEnabled)
                    {
                        MessageTable.Send(mb, "OnDisable", null);
                    }
                    if (mb.awoken)
                    {
                        MessageTable.Send(mb, "OnDestroy", null);
                    }
                    StopAllCoroutines(mb);
                }
                component.destroyed = true;
                component.owner.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            go.destroying = true;
            List<GameObject> subtree = new List<GameObject>();
            CollectSubtree(go, true, subtree);
            foreach (GameObject node in subtree)
            {
                node.destroying = true;
            }
            foreach (GameObject node in subtree)
            {
                if (!node.activeInHierarchy)
                {
                    continue;
                }
                foreach (MonoBehaviour mb in Behaviours(node))
                {
                    if (mb.awoken && mb.enabledValue)
                    {
                        MessageTable.Send(mb, "OnDisable", null);
                    }
                }
            }
            foreach (GameObject node in subtree)
            {
                foreach (MonoBehaviour mb in Behaviours(node))
                {
                    StopAllCoroutines(mb);
                    if (mb.awoken)
                    {
                        MessageTable.Send(mb, "OnDestroy", null);
                    }
                }
            }
            Transform parent = go.transform.parentTransform;
            if (parent != null)
            {
                parent.children.Remove(go.transform);
            }
            foreach (GameObject node in subtree)
            {
                node.destroyed = true;
                foreach (Component c in node.components)
                {
                    c.destroyed = true;
                }
            }
            objects.RemoveAll(o => o.destroyed);
        }

        internal static void DestroyScene(bool all)
        {
            foreach (GameObject go in AllGameObjects())
            {
                if (!go.destroyed && go.transform.parentTransform == null && (all || !go.dontDestroyOnLoad))
                {
                    DestroyGameObject(go);
                }
            }
        }

        internal static void Reset()
        {
            SendQuit();
            DestroyScene(true);
            objects.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            unborn.Clear();
            deferDepth = 0;
            quitSent = false;
            UI.Graphic.Reset();
        }
    }
}
