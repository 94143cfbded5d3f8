// Stand-in for the Unity player loop: message delivery by name, the frame loop with fixed steps,
// Invoke and coroutines in scaled time, deferred Destroy and scene loads, and prefab assets.
// The host program (play/) drives it through Build, MakeAsset and Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Pending { public MonoBehaviour target; public string method; public float due; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Pending> invokes = new List<Pending>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Object> toDestroy = new List<Object>();
        static List<Action> nextFrame = new List<Action>();
        static bool building;
        static float fixedDebt;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Exceptions that scripts threw; like Unity, the loop logs them and goes on.</summary>
        public static List<Exception> Errors = new List<Exception>();

        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return methods[(type, name, parameters)] = found;
        }

        internal static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = Find(mb.GetType(), message, 0);
            if (m == null) return;
            try
            {
                object r = m.Invoke(mb, null);
                // Any message whose method returns an IEnumerator is started as a coroutine; Unity
                // does this only for some messages, such as Start, and not for Awake or Update.
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException); }
        }

        internal static void Report(Exception ex)
        {
            Errors.Add(ex);
            Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
        }

        internal static void NextFrame(Action a) => nextFrame.Add(a);

        static IEnumerable<GameObject> Tree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        internal static void Added(MonoBehaviour mb)
        {
            behaviours.Add(mb);
            if (!building && mb.gameObject.live && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (building || !go.live) return;
            foreach (GameObject o in Tree(go))
                if (o.activeSelf || !nowActive)
                    foreach (MonoBehaviour mb in o.components.OfType<MonoBehaviour>().ToList())
                        if (nowActive) Wake(mb);
                        else if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
        }

        /// <summary>Gives Awake and OnEnable to every live, active object that has not had them.</summary>
        static void WakeAll()
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (!mb.awoken && !mb.destroyed && mb.gameObject.live && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        /// <summary>Runs a builder as a scene file loads: Awake and OnEnable wait until it returns.</summary>
        public static void Build(Action builder)
        {
            bool outer = Quiet(builder);
            if (!outer) WakeAll();
        }

        internal static bool Quiet(Action builder)
        {
            bool outer = building;
            building = true;
            try { builder(); }
            finally { building = outer; }
            return outer;
        }

        /// <summary>Awake and OnEnable for a new copy, unless a builder is running.</summary>
        internal static void WakeTree(GameObject go)
        {
            if (building || !go.live) return;
            foreach (GameObject o in Tree(go).Where(o => o.activeInHierarchy).ToList())
                foreach (MonoBehaviour mb in o.components.OfType<MonoBehaviour>().ToList())
                    if (!mb.awoken) Wake(mb);
        }

        /// <summary>Marks a built object as a prefab asset: outside every scene, no messages.</summary>
        public static void MakeAsset(GameObject go) => go.place = Place.Asset;

        internal static void Destroy(Object o)
        {
            if (o != null) toDestroy.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy && go.live) ActivationChanged(go, false);
                foreach (GameObject g in Tree(go).Reverse())
                {
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().Where(m => m.awoken).ToList()) Send(mb, "OnDestroy");
                    foreach (Component c in g.components) c.destroyed = true;
                    g.destroyed = true;
                }
                go.transform.SetParent(null, false);
            }
            else if (o is Component c)
            {
                // A MonoBehaviour destroyed on its own gets OnDisable but no OnDestroy here, while
                // Unity also calls OnDestroy on a behaviour that had been active.
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled && c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                c.destroyed = true;
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void DestroyPending()
        {
            List<Object> now = toDestroy.ToList();
            toDestroy.Clear();
            foreach (Object o in now) DestroyNow(o);
        }

        /// <summary>Unloads the scene (all but DontDestroyOnLoad objects and assets) and runs the builder.</summary>
        internal static void LoadScene(int index)
        {
            DestroyPending();
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && g.place == Place.Scene).ToList())
                DestroyNow(go);
            invokes.RemoveAll(p => p.target.destroyed);
            coroutines.RemoveAll(c => c.owner.destroyed);
            SceneManagement.SceneManager.active = index;
            Build(SceneManagement.SceneManager.builders[index].build);
        }

        static void ProcessStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (!mb.started && mb.awoken && Alive(mb))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
        }

        static bool Alive(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.live && mb.gameObject.activeInHierarchy;

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.started && Alive(mb)) Send(mb, message);
        }

        internal static void Step(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Report(ex); more = false; c.stack.Clear(); }
                if (!more) { if (c.stack.Count > 0) c.stack.Pop(); continue; }
                if (top.Current is IEnumerator inner) { c.stack.Push(inner); continue; }
                c.resumeAt = Time.time + (top.Current is WaitForSeconds w ? w.seconds : 0);
                c.frame = Time.frameCount;
                return;
            }
            coroutines.Remove(c);
        }

        /// <summary>One frame of 1/60 s: fixed steps in scaled time, Update, Invokes, coroutines, OnGUI, then deferred work.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            List<Action> actions = nextFrame.ToList();
            nextFrame.Clear();
            foreach (Action a in actions)
                try { a(); }
                catch (Exception ex) { Report(ex); }
            ProcessStarts();
            const float frame = 1f / 60f;
            fixedDebt += frame * Time.timeScale;
            while (Time.timeScale > 0 && fixedDebt >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedDebt -= Time.fixedDeltaTime;
                Time.inFixed = true;
                Time.fixedTime += Time.fixedDeltaTime;
                ProcessStarts();
                Broadcast("FixedUpdate");
                Time.inFixed = false;
            }
            Time.frameTime += frame * Time.timeScale;
            Time.unscaledDelta = frame;
            ProcessStarts();
            Broadcast("Update");
            foreach (Pending p in invokes.Where(p => p.due <= Time.time).OrderBy(p => p.due).ToList())
            {
                invokes.Remove(p);
                if (!p.target.destroyed && p.target.gameObject.activeInHierarchy)
                    try { Find(p.target.GetType(), p.method, 0)?.Invoke(p.target, null); }
                    catch (TargetInvocationException ex) { Report(ex.InnerException); }
            }
            foreach (Coroutine c in coroutines.ToList())
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (c.resumeAt <= Time.time && c.frame < Time.frameCount && coroutines.Contains(c)) Step(c);
            GUI.draws.Clear();
            // Only FixedUpdate, Update and OnGUI are broadcast, OnGUI once per frame; Unity also
            // sends LateUpdate after Update and can call OnGUI several times in one frame.
            Broadcast("OnGUI");
            Input.EndFrame();
            DestroyPending();
            if (SceneManagement.SceneManager.pending >= 0)
            {
                int index = SceneManagement.SceneManager.pending;
                SceneManagement.SceneManager.pending = -1;
                LoadScene(index);
            }
        }

        /// <summary>Runs frames for the given scaled-independent span of seconds.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++) Frame();
        }

        /// <summary>Destroys every object but the assets, and forgets the frame's state: a new start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && g.place != Place.Asset).ToList())
                DestroyNow(go);
            invokes.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            nextFrame.Clear();
            Errors.Clear();
            Time.timeScale = 1;
            SceneManagement.SceneManager.pending = -1;
        }
    }
}
