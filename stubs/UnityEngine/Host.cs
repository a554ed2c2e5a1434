// Stand-in for the Unity engine, not the engine: the frame loop, scene loading and copying, and
// the calls only the host program makes (build and load a scene, run frames, give input, press a
// button, read what was drawn and played).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double time;
        }

        public sealed class Drawing
        {
            public string kind;
            public string style;
            public string text;

            public override string ToString()
            {
                return kind + " [" + style + "] \"" + text + "\"";
            }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> assets = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static List<Drawing> drawing = new List<Drawing>();
        static GUISkin defaultSkin;
        internal static bool building;
        internal static string pendingScene;
        internal static int frame;
        static string pressed;

        // What the frames did, for the host to read.
        public static List<Drawing> Drawn = new List<Drawing>();
        public static readonly List<string> Sounds = new List<string>();
        public static readonly List<string> SceneLoads = new List<string>();
        public static readonly List<string> Exceptions = new List<string>();
        public static int AdsShown;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        // Keeps an object as a prefab: inactive, out of the scene, copied active by Instantiate.
        public static GameObject Prefab(GameObject g)
        {
            g.prefab = true;
            g.activeSelf = false;
            return g;
        }

        // Starts over: no objects, time zero, no input, empty preferences.
        public static void Reset()
        {
            objects.Clear();
            assets.Clear();
            defaultSkin = null;
            invokes.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Drawn = new List<Drawing>();
            Sounds.Clear();
            SceneLoads.Clear();
            Exceptions.Clear();
            AdsShown = 0;
            frame = 0;
            pendingScene = null;
            pressed = null;
            Time.time = 0;
            Input.SetMouse(Vector3.zero, false);
            Input.SetTouches(new Touch[0]);
            Input.NextFrame();
            Input.NextFrame();
            PlayerPrefs.values.Clear();
            AudioListener.volume = 1;
        }

        // Loads a scene now: what DontDestroyOnLoad did not keep goes, the scene is built with no
        // callbacks, then all that is active wakes.
        public static void LoadScene(string name)
        {
            SceneLoads.Add(name);
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Print("[scene] '" + name + "' couldn't be loaded: it is not part of this project");
                return;
            }
            foreach (GameObject g in objects.ToList())
            {
                if (ReferenceEquals(g.transform.parent, null) && !g.kept)
                {
                    Kill(g);
                }
            }
            int first = objects.Count;
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            Print("[scene] " + name + " loaded");
            foreach (GameObject g in objects.Skip(first).ToList())
            {
                if (ReferenceEquals(g.transform.parent, null) && g.activeInHierarchy)
                {
                    SetActiveTree(g, true);
                }
            }
        }

        public static void Press(string styleOrText)
        {
            pressed = styleOrText;
        }

        public static void Run(float seconds)
        {
            // Time moves by a fixed 0.02 seconds a frame, so Run(1) runs 1 / 0.02 = 50 frames at
            // once; Unity frames take real time.
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            frame++;
            Time.time = frame * Time.deltaTime;
            Input.NextFrame();
            foreach (Behaviour b in Running())
            {
                if (!b.started && IsRunning(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (Behaviour b in Running())
            {
                if (IsRunning(b))
                {
                    Call(b, "Update");
                }
            }
            foreach (Invocation i in invokes.Where(i => i.time <= Time.time + 1e-4).OrderBy(i => i.time).ToList())
            {
                if (invokes.Remove(i) && i.owner)
                {
                    Call(i.owner, i.method);
                }
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.stopped && c.owner && frame >= c.resumeFrame && Time.time + 1e-4 >= c.resumeTime)
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.stopped || !c.owner);
            drawing = new List<Drawing>();
            // OnGUI runs once per running behaviour per frame here, with skin, color and depth
            // reset before each call; Unity calls OnGUI several times a frame, once for each GUI
            // event such as Layout and Repaint.
            foreach (Behaviour b in Running())
            {
                if (IsRunning(b))
                {
                    defaultSkin = defaultSkin ?? new GUISkin();
                    GUI.skin = defaultSkin;
                    GUI.color = Color.white;
                    GUI.depth = 0;
                    Call(b, "OnGUI");
                }
            }
            Drawn = drawing;
            pressed = null;
            // Destroyed objects and components are only marked and unlinked here, and neither
            // OnDisable nor OnDestroy is called; Unity sends both before it removes them.
            foreach (Object o in destroyQueue.ToList())
            {
                if (o is GameObject)
                {
                    Kill((GameObject)o);
                }
                else if (o is Component)
                {
                    o.destroyed = true;
                    ((Component)o).go.components.Remove((Component)o);
                }
            }
            destroyQueue.Clear();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        internal static bool Draw(string kind, GUIStyle style, string text)
        {
            string styleName = style == null ? "" : style.name;
            drawing.Add(new Drawing { kind = kind, style = styleName, text = text });
            if (kind == "Button" && pressed != null && (pressed == styleName || pressed == text))
            {
                pressed = null;
                return true;
            }
            return false;
        }

        internal static void Print(string line)
        {
            Console.WriteLine(line);
        }

        internal static List<T> FindAll<T>()
        {
            List<T> found = new List<T>();
            if (!typeof(Component).IsAssignableFrom(typeof(T)))
            {
                foreach (Object o in assets)
                {
                    if (o is T && !o.destroyed)
                    {
                        found.Add((T)(object)o);
                    }
                }
                return found;
            }
            foreach (GameObject g in objects)
            {
                if (g.activeInHierarchy)
                {
                    foreach (Component c in g.components)
                    {
                        if (c is T && !c.destroyed)
                        {
                            found.Add((T)(object)c);
                        }
                    }
                }
            }
            return found;
        }

        // Self first, then the children in order; inactive objects are skipped unless
        // includeInactive.
        internal static void Collect<T>(GameObject g, List<T> found, bool firstOnly, bool includeInactive = false)
        {
            if ((!g.activeInHierarchy && !includeInactive) || (firstOnly && found.Count > 0))
            {
                return;
            }
            foreach (Component c in g.components)
            {
                if (c is T && !c.destroyed)
                {
                    found.Add((T)(object)c);
                }
            }
            foreach (Transform child in g.transform.children.ToList())
            {
                Collect(child.gameObject, found, firstOnly, includeInactive);
            }
        }

        static List<Behaviour> Running()
        {
            List<Behaviour> all = new List<Behaviour>();
            foreach (GameObject g in objects.ToList())
            {
                if (g.activeInHierarchy)
                {
                    all.AddRange(g.components.OfType<Behaviour>());
                }
            }
            return all;
        }

        static bool IsRunning(Behaviour b)
        {
            return b && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy)
            {
                Call(b, "OnEnable");
            }
        }

        // Awake and OnEnable on becoming active in the hierarchy; OnDisable on leaving it, which
        // also stops the coroutines there.
        internal static void SetActiveTree(GameObject g, bool active)
        {
            foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
            {
                if (active)
                {
                    Wake(b);
                }
                else
                {
                    if (b.awoken && b.enabled)
                    {
                        Call(b, "OnDisable");
                    }
                    foreach (Coroutine c in coroutines)
                    {
                        if (ReferenceEquals(c.owner, b))
                        {
                            c.stopped = true;
                        }
                    }
                }
            }
            foreach (Transform child in g.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    SetActiveTree(child.gameObject, active);
                }
            }
        }

        static void Kill(GameObject g)
        {
            foreach (Transform child in g.transform.children.ToList())
            {
                Kill(child.gameObject);
            }
            g.destroyed = true;
            g.transform.SetParentKeepLocal(null);
            objects.Remove(g);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Print("[error] Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs a coroutine to its next yield; one stopped meanwhile does not resume.
        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                c.stopped = true;
                return;
            }
            // Only WaitForSeconds is honoured. Any other yielded value resumes on the next frame,
            // whether it is a nested IEnumerator, a Coroutine or WaitForEndOfFrame. Unity instead
            // waits for a yielded IEnumerator or Coroutine to finish.
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            c.resumeFrame = frame + 1;
            c.resumeTime = wait == null ? 0 : Time.time + wait.seconds;
        }

        internal static void Call(Object target, string name)
        {
            string key = target.GetType().FullName + "." + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = m;
            }
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        // The engine logs an exception in a script and goes on with the frame.
        static void Report(Exception e)
        {
            string line = e.GetType().Name + ": " + e.Message + " " + e.StackTrace.Split('\n')[0].Trim();
            Exceptions.Add(line);
            Print("[exception] " + line);
        }

        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> sources = new List<Component>();
            bool wasBuilding = building;
            building = true;
            GameObject copy = CopyTree(original, map, sources);
            building = wasBuilding;
            copy.name = original.name + "(Clone)";
            copy.activeSelf = false;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component source in sources)
            {
                Component target = (Component)map[source];
                for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    // Every instance field without NonSerialized is copied, private ones included;
                    // Unity copies only serialized fields (public or SerializeField) and leaves
                    // other private fields at their defaults. Arrays and List<> fields get new
                    // containers with remapped elements. Other reference values, such as
                    // dictionaries, are shared with the original here.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsDefined(typeof(NonSerializedAttribute)))
                        {
                            f.SetValue(target, Remap(f.GetValue(source), map));
                        }
                    }
                }
            }
            copy.SetActive(original.prefab || original.activeSelf);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.activeSelf = original.activeSelf;
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components)
            {
                if (!(c is Transform))
                {
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(n);
                    map[c] = n;
                    sources.Add(c);
                }
            }
            foreach (Transform child in original.transform.children)
            {
                CopyTree(child.gameObject, map, sources).transform.SetParentKeepLocal(copy.transform);
            }
            return copy;
        }

        // Fields that referred into the original now refer to the copy's counterparts.
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    list.Add(Remap(item, map));
                }
                return list;
            }
            return value;
        }
    }
}
