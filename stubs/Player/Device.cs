// The host's part: plays the device. It points the client at the stand-in server, loads the first scene and
// answers the commands of a person or a script, one a line (frames N, tree, tap PATH, touch X Y, touch lane N,
// type PATH TEXT, back, key NAME (a key of the editor's keyboard, e.g. Return), quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public class Device
    {
        private readonly Action<string> output;

        public Device(Action<string> output)
        {
            this.output = output;
            EngineHost.LogSink = output;
            EngineHost.SceneResolver = SceneList.Resolve;
            // a live's music lasts past its score's last note by a second to judge it and the outro that the live
            // counts silent (Engine.SilentTime, 4 s)
            CriAtomExAcb.CueLength = cue =>
            {
                SelmeVel.LivePerformanceState live = SelmeVel.State.Inst.LivePerformanceState;
                return live != null && live.CueName == cue ? live.NoteInfoList.Max(n => n.TapTime) + 5000L : (long?)null;
            };
        }

        public bool Quit { get; private set; }

        // Frames keep pace with the wall clock (60 a second), as on a device, so that the engine clock and the
        // time the stand-in server takes to answer stay in step. Off: frames run as fast as they can.
        public bool RealTime { get; set; } = true;

        private readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        private double nextFrameAt;

        private void RunFrame()
        {
            if (this.RealTime)
            {
                double now = this.clock.Elapsed.TotalSeconds;
                if (now < this.nextFrameAt)
                {
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(this.nextFrameAt - now));
                }
                this.nextFrameAt = Math.Max(now, this.nextFrameAt) + 1.0 / 60.0;
            }
            EngineHost.RunFrame();
        }

        // The PlayerPrefs keys that point the client at the stand-in server (read by
        // src/Assets/SelmeVel/DebugServerConfig.cs through LocalStorage).
        public void Configure(string serverUrl)
        {
            // --- server settings: filled by the stand-in server's part ---
            if (serverUrl != null)
            {
                PlayerPrefs.SetString("SERVER", serverUrl);
            }
            PlayerPrefs.SetString("STARTUP", Server.ServerKeys.DefaultStartupKey);
            PlayerPrefs.SetString("RSA_PUBLIC_KEY", Server.ServerKeys.PublicKey);
            // --- end of server settings ---
            PlayerPrefs.SetInt("ENABLE_ASSET_BUNDLE", 0);
            PlayerPrefs.Save();
        }

        // Loads the first scene and runs one frame; false when its root type is not built.
        public bool Start(string sceneName)
        {
            if (EngineHost.SceneResolver(sceneName) == null)
            {
                string typeName;
                this.output(SceneList.RootTypes.TryGetValue(sceneName, out typeName)
                    ? "scene " + sceneName + " refused: its root type " + typeName + " is not built"
                    : "scene " + sceneName + " refused: not in the scene list");
                return false;
            }
            // the client's config read from the device's settings, as Intro reads it (a sandbox scene has no Intro)
            if (!typeof(Penguin.View.EntryPointBase).IsAssignableFrom(EngineHost.SceneResolver(sceneName)) || SceneList.AfterLogin.Contains(sceneName))
            {
                SelmeVel.Config.Initialize();
            }
            if (SceneList.AfterLogin.Contains(sceneName) && !this.LogIn())
            {
                this.output("scene " + sceneName + " refused: the login did not end");
                return false;
            }
            StartFresh();
            EngineHost.LoadFirstScene(sceneName);
            this.RunFrame();
            if (SceneList.AfterLogin.Contains(sceneName))
            {
                this.OpenFromMenu(sceneName);
            }
            return true;
        }

        // A device's start is a new process: the asset loader's counts and queues of loads in flight (whose coroutines an
        // engine reset ended, and which Intro's restart waits for) start again as a new process has them: naught, empty.
        private static void StartFresh()
        {
            Type loader = typeof(Penguin.Loader.AssetLoader);
            foreach (Type type in loader.GetNestedTypes(BindingFlags.NonPublic).Concat(new[] { loader }).Where(t => !t.IsGenericTypeDefinition))
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
                {
                    object value = field.GetValue(null);
                    if (value is System.Collections.ICollection)
                    {
                        value.GetType().GetMethod("Clear").Invoke(value, null);
                    }
                    else if (field.FieldType.IsValueType && !field.IsInitOnly)
                    {
                        field.SetValue(null, Activator.CreateInstance(field.FieldType));
                    }
                }
            }
        }

        // Once Intro has brought the tool up, opens it again as the game's debug menu did, through Transition (so
        // that the tool is on the scene stack and the scenes it opens come back to it).
        private void OpenFromMenu(string sceneName)
        {
            for (int i = 0; i < 6000 && !(Penguin.View.Intro.Intro.Initialized
                && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == sceneName); i++)
            {
                this.RunFrame();
            }
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.GetSceneInfo(sceneName));
            for (int i = 0; i < 6000 && (Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition
                || Jigbox.SceneTransition.StackableSceneManager.Instance.CurrentSceneName != sceneName); i++)
            {
                this.RunFrame();
            }
        }

        // Logs the device's user in through Auth.Login (the project's own login) and runs frames until it ends; then the
        // asset database of the master version is taken, as the title's download takes it.
        private bool LogIn()
        {
            bool done = false;
            Penguin.DM.Auth.Login(() => done = true);
            for (int i = 0; i < 6000 && !done; i++)
            {
                this.RunFrame();
                System.Threading.Thread.Sleep(1);
            }
            // the title's download took the asset database of the new master version
            Action commit = done ? SelmeVel.MasterData.UpdateAssetDb(true) : null;
            if (commit != null)
            {
                commit();
            }
            return done;
        }

        // Runs one command line; false once the device should stop.
        public bool Execute(string line)
        {
            string trimmed = line.Trim();
            if (trimmed.Length == 0)
            {
                return !this.Quit;
            }
            string[] parts = trimmed.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (parts[0])
                {
                    case "frames":
                        int n;
                        if (parts.Length < 2 || !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
                        {
                            this.output("usage: frames N");
                            break;
                        }
                        for (int i = 0; i < n && !EngineHost.QuitRequested; i++)
                        {
                            this.RunFrame();
                        }
                        break;
                    case "tree":
                        this.output(this.Tree());
                        break;
                    case "tap":
                        this.Tap(parts.Length > 1 ? trimmed.Substring(4).Trim() : string.Empty);
                        break;
                    case "touch":
                        this.Touch(parts.Length > 1 ? trimmed.Substring(5).Trim() : string.Empty);
                        break;
                    case "type":
                        this.Type(parts.Length > 1 ? parts[1] : string.Empty, parts.Length > 2 ? parts[2] : string.Empty);
                        break;
                    case "back":
                        EngineHost.PressKey(KeyCode.Escape);
                        this.RunFrame();
                        break;
                    case "key":
                        EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts.Length > 1 ? parts[1] : "None"));
                        this.RunFrame();
                        break;
                    case "quit":
                        this.Quit = true;
                        break;
                    default:
                        this.output("unknown command: " + parts[0] + " (frames N, tree, tap PATH, touch X Y, touch lane N, type PATH TEXT, back, key NAME, quit)");
                        break;
                }
            }
            catch (Exception e)
            {
                this.output("Exception: " + e.GetType().FullName + ": " + e.Message);
            }
            if (EngineHost.QuitRequested)
            {
                this.Quit = true;
            }
            return !this.Quit;
        }

        // The active objects, indented, with their component types and the texts they show.
        public string Tree()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in EngineHost.RootObjects())
            {
                this.Describe(root.transform, 0, sb);
            }
            return sb.ToString().TrimEnd('\n');
        }

        private void Describe(Transform t, int depth, StringBuilder sb)
        {
            GameObject go = t.gameObject;
            if (!go.activeInHierarchy)
            {
                return;
            }
            List<string> names = new List<string>();
            List<string> texts = new List<string>();
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Transform)
                {
                    continue;
                }
                names.Add(c.GetType().Name);
                string text = TextOf(c);
                if (text != null)
                {
                    texts.Add("\"" + text.Replace("\n", "\\n") + "\"");
                }
            }
            sb.Append(' ', depth * 2).Append(go.name);
            if (names.Count > 0)
            {
                sb.Append(" [").Append(string.Join(", ", names)).Append(']');
            }
            if (texts.Count > 0)
            {
                sb.Append(' ').Append(string.Join(" ", texts));
            }
            sb.Append('\n');
            foreach (Transform child in t)
            {
                this.Describe(child, depth + 1, sb);
            }
        }

        private static string TextOf(Component c)
        {
            Text text = c as Text;
            if (text != null)
            {
                return text.text;
            }
            InputField field = c as InputField;
            if (field != null)
            {
                return field.text;
            }
            for (Type type = c.GetType(); type != null; type = type.BaseType)
            {
                if (type.Name == "TextView")
                {
                    PropertyInfo p = type.GetProperty("Text", BindingFlags.Instance | BindingFlags.Public);
                    return p == null ? null : p.GetValue(c) as string;
                }
            }
            return null;
        }

        private GameObject FindObject(string path)
        {
            GameObject go = path.Contains("]") ? FindNth(path) : GameObject.Find(path);
            if (go == null)
            {
                this.output("no active object at " + path);
            }
            return go;
        }

        // A path whose parts may say "NAME[N]": the N-th (from 1) active child so named (a list's copies of one prefab), or
        // of any name when NAME is empty ("LIST/[1]": a name holding '/').
        private static GameObject FindNth(string path)
        {
            int slash = path.IndexOf('/', 1);
            GameObject go = GameObject.Find(slash < 0 ? path : path.Substring(0, slash));
            foreach (string part in slash < 0 ? new string[0] : path.Substring(slash + 1).Split('/'))
            {
                int open = part.LastIndexOf('[');
                int n = 1;
                bool nth = open >= 0 && part.EndsWith("]", StringComparison.Ordinal) && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out n);
                string name = nth ? part.Substring(0, open) : part;
                GameObject next = null;
                foreach (Transform child in go == null ? new Transform[0] : (System.Collections.IEnumerable)go.transform)
                {
                    if (child.gameObject.activeInHierarchy && (name.Length == 0 || child.name == name) && --n == 0)
                    {
                        next = child.gameObject;
                        break;
                    }
                }
                go = next;
            }
            return go;
        }

        // A pointer click on the object: down, up and click to its handlers, then a frame.
        public void Tap(string path)
        {
            GameObject go = this.FindObject(path);
            if (go == null)
            {
                return;
            }
            PointerEventData data = new PointerEventData(EventSystem.current);
            RectTransform rt = (RectTransform)go.transform;
            Vector3 center = rt.position;
            data.position = new Vector2(center.x, center.y);
            foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>())
            {
                Call(() => h.OnPointerDown(data));
            }
            foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>())
            {
                Call(() => h.OnPointerUp(data));
            }
            IPointerClickHandler[] clicks = go.GetComponents<IPointerClickHandler>();
            if (clicks.Length == 0)
            {
                this.output("nothing at " + path + " takes a click");
            }
            foreach (IPointerClickHandler h in clicks)
            {
                Call(() => h.OnPointerClick(data));
            }
            this.RunFrame();
        }

        // A finger on the screen, as the live reads it (Input's touches through NativeInput): at the screen point
        // "X Y", or at "lane N", the live's note capturer of track N; down during the next frame, lifted the one after.
        public void Touch(string where)
        {
            string[] words = where.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            float x, y;
            int lane;
            Vector2 point;
            if (words.Length == 2 && words[0] == "lane" && int.TryParse(words[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out lane))
            {
                Penguin.View.LivePerformance.NoteCapturer capturer = Array.Find(
                    UnityEngine.Object.FindObjectsOfType<Penguin.View.LivePerformance.NoteCapturer>(), c => c.TrackIndex == lane);
                if (capturer == null)
                {
                    this.output("no lane " + lane + " in the live");
                    return;
                }
                point = capturer.ScreenPoint;
            }
            else if (words.Length == 2 && float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                point = new Vector2(x, y);
            }
            else
            {
                this.output("usage: touch X Y | touch lane N");
                return;
            }
            Camera camera;
            GameObject hit = EngineHost.Raycast(point, out camera);
            EngineHost.Touch(point, TouchPhase.Began);
            this.RunFrame();
            EngineHost.Touch(point, TouchPhase.Ended);
            this.RunFrame();
            // the collider under the finger is clicked, as the event system's physics raycaster finds it
            if (hit != null)
            {
                PointerEventData data = new PointerEventData(EventSystem.current) { position = point, enterEventCamera = camera };
                foreach (IPointerClickHandler h in hit.GetComponents<IPointerClickHandler>())
                {
                    Call(() => h.OnPointerClick(data));
                }
                this.RunFrame();
            }
        }

        // Types into the InputField at the path: sets its text (onValueChanged), or picks a Dropdown's option N; then a frame.
        public void Type(string path, string text)
        {
            GameObject go = this.FindObject(path);
            if (go == null)
            {
                return;
            }
            Dropdown dropdown = go.GetComponents<Dropdown>().FirstOrDefault();
            InputField field = dropdown == null ? go.GetComponent<InputField>() : null;
            if (field == null && dropdown == null)
            {
                this.output("no InputField or Dropdown at " + path);
                return;
            }
            // a dropdown's option by its index
            Call(() =>
            {
                if (field != null)
                {
                    field.text = text;
                }
                else
                {
                    dropdown.value = int.Parse(text, CultureInfo.InvariantCulture);
                }
            });
            this.RunFrame();
        }

        private static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }
}
