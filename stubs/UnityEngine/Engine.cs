// Stand-in for the Unity engine (UnityEngine): the frame loop, the messages sent by name,
// coroutines, Time and scene loading by build index. A plain stand-in that lets the game's scripts
// run; the host program builds the scenes and calls Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>What Unity's player loop does: wakes objects, sends Start/Update and steps
    /// coroutines once a frame.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int loadingScene;
        static bool suspended;
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double lastFrame;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Builds the scene of a build index; set by the host.</summary>
        public static Action<int> sceneBuilder;
        /// <summary>Exceptions that scripts threw inside messages (Unity logs them and goes on).</summary>
        public static readonly List<Exception> errors = new List<Exception>();
        public static bool quitRequested;

        public static IEnumerable<GameObject> Roots { get { return roots.ToArray(); } }

        /// <summary>Loads a scene: objects made while it is built wake together afterwards, as
        /// they would when Unity loads them.</summary>
        static readonly List<KeyValuePair<int, bool>> pendingLoads = new List<KeyValuePair<int, bool>>();

        /// <summary>A load asked for by a script takes place at the start of the next frame.</summary>
        internal static void RequestLoad(int index, bool additive)
        {
            pendingLoads.Add(new KeyValuePair<int, bool>(index, additive));
        }

        public static void LoadScene(int index, bool additive)
        {
            if (!additive) foreach (var go in roots.ToArray()) Object.Destroy(go);
            int saved = loadingScene;
            loadingScene = index;
            suspended = true;
            try { sceneBuilder(index); }
            finally { suspended = false; loadingScene = saved; }
            foreach (var go in roots.ToArray())
                if (go.scene == index && go.activeInHierarchy) Activated(go);
        }

        public static void UnloadScene(int index)
        {
            foreach (var go in roots.ToArray()) if (go.scene == index) Object.Destroy(go);
        }

        internal static void Activated(GameObject go)
        {
            if (suspended || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Wake(c);
            foreach (Transform t in go.transform.children.ToArray()) if (t.gameObject.active) Activated(t.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (suspended || !(c is MonoBehaviour) || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (((Behaviour)c).enabled && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
        }

        internal static void Deactivated(GameObject go)
        {
            if (suspended) return;
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour && c.awoken && ((Behaviour)c).enabled) Send(c, "OnDisable");
                StopCoroutines(c);
            }
            foreach (Transform t in go.transform.children.ToArray()) if (t.gameObject.active) Deactivated(t.gameObject);
        }

        internal static void StopCoroutines(Component c)
        {
            foreach (var co in coroutines.ToArray()) if (co.owner == c) co.Stop();
        }

        static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && !x.IsGenericMethod);
            return methods[key] = m;
        }

        /// <summary>Calls a message on a script by name, public or private; a method without
        /// parameters also answers a message that carries one. Exceptions are logged.</summary>
        public static bool Send(Component c, string name, params object[] args)
        {
            if (!(c is MonoBehaviour)) return false;
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            if (ps.Length != 0 && ps.Length != args.Length) return false;
            try { m.Invoke(c, ps.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        internal static void Report(Exception e)
        {
            errors.Add(e);
            Debug.Log(e);
        }

        static List<MonoBehaviour> Active()
        {
            var list = new List<MonoBehaviour>();
            foreach (var root in roots.ToArray()) Collect(root, list);
            return list;
        }

        static void Collect(GameObject go, List<MonoBehaviour> list)
        {
            if (!go.active) return;
            foreach (var c in go.components) if (c is MonoBehaviour && ((Behaviour)c).enabled) list.Add((MonoBehaviour)c);
            foreach (Transform t in go.transform.children.ToArray()) Collect(t.gameObject, list);
        }

        /// <summary>One frame: Start for new scripts, Update, then the coroutines.</summary>
        public static void Frame()
        {
            double now = clock.Elapsed.TotalSeconds;
            // The gap since the last frame is capped at a tenth of a second before timeScale
            // applies, so unscaledDeltaTime is capped too; Unity leaves the unscaled delta
            // uncapped and caps only the scaled one, by Time.maximumDeltaTime.
            Time.unscaledDeltaTime = (float)Math.Min(now - lastFrame, 0.1);
            lastFrame = now;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            foreach (var load in pendingLoads.ToArray()) { pendingLoads.Remove(load); LoadScene(load.Key, load.Value); }
            List<MonoBehaviour> pending;
            while ((pending = Active().Where(b => !b.started).ToList()).Count > 0)
                foreach (var b in pending)
                    if (!b.started && b.gameObject.activeInHierarchy && b.enabled) { b.started = true; Send(b, "Start"); }
            Visibility();
            MouseMessages();
            foreach (var b in Active())
                if (b.started && b.enabled && b.gameObject.activeInHierarchy) Send(b, "Update");
            foreach (var co in coroutines.ToArray()) co.Step();
        }

        /// <summary>A renderer that first stands active in a scene with a camera becomes visible.</summary>
        static void Visibility()
        {
            // Any camera in any root is enough: every renderer not yet visible becomes visible and
            // gets OnBecameVisible once, and none ever gets OnBecameInvisible, whereas Unity sends
            // these as cameras actually come to see or stop seeing the renderer.
            if (!roots.Any(g => g.GetComponentsInChildren<Camera>().Length > 0)) return;
            foreach (var r in roots.SelectMany(g => g.GetComponentsInChildren<Renderer>()).Where(r => !r.visible).ToList())
            {
                r.visible = true;
                r.gameObject.SendMessage("OnBecameVisible");
            }
        }

        static GameObject mouseOver;

        /// <summary>The mouse messages of a click to the collider under it: enter, over and down in
        /// the frame of the press; drag, up and exit in the next, when the button is let go.</summary>
        static void MouseMessages()
        {
            string[] messages;
            if (Time.frameCount == Input.downFrame)
            {
                var camera = roots.SelectMany(g => g.GetComponentsInChildren<Camera>()).FirstOrDefault();
                RaycastHit hit;
                mouseOver = camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue, ~0)
                    ? hit.collider.gameObject : null;
                messages = new[] { "OnMouseEnter", "OnMouseOver", "OnMouseDown" };
            }
            else if (Time.frameCount == Input.downFrame + 1) messages = new[] { "OnMouseDrag", "OnMouseUp", "OnMouseExit" };
            else return;
            if (mouseOver == null) return;
            // Each message goes once per click and only for a press; Unity also sends OnMouseOver
            // every frame the pointer rests on a collider without a press, and OnMouseUpAsButton
            // on a release over the same collider.
            foreach (var m in messages) foreach (var c in mouseOver.components.ToArray()) Send(c, m);
        }

        /// <summary>Runs frames for that many seconds of the clock, about sixty a second.</summary>
        public static void Run(float seconds)
        {
            double end = clock.Elapsed.TotalSeconds + seconds;
            do
            {
                Frame();
                System.Threading.Thread.Sleep(15);
            } while (clock.Elapsed.TotalSeconds < end && !quitRequested);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        object waiting;
        float until;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            Engine.coroutines.Add(this);
        }

        internal void Stop()
        {
            done = true;
            Engine.coroutines.Remove(this);
        }

        internal void Step()
        {
            if (done) return;
            if (waiting is WaitForSeconds && Time.time < until) return;
            if (waiting is Coroutine && !((Coroutine)waiting).done) return;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Stop(); Engine.Report(e); return; }
            if (!more) { Stop(); return; }
            waiting = routine.Current;
            if (waiting is WaitForSeconds) until = Time.time + ((WaitForSeconds)waiting).seconds;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine now up to its first yield, then once a frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }

        /// <summary>
        /// Invoke runs on a coroutine here, so this also cancels pending Invoke calls, which in
        /// Unity only CancelInvoke does.
        /// </summary>
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }

        public void Invoke(string methodName, float time)
        {
            StartCoroutine(Later(methodName, time));
        }

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float timeScale = 1f;
        public static int frameCount;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Engine.RequestLoad(sceneBuildIndex, mode == LoadSceneMode.Additive);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            LoadScene(sceneBuildIndex, mode);
            // The returned operation has no progress or completion state, unlike Unity's; the load
            // itself happens at the start of the next frame, as LoadScene's does.
            return new AsyncOperation();
        }

        public static bool UnloadScene(int sceneBuildIndex)
        {
            Engine.UnloadScene(sceneBuildIndex);
            // Returns true whether or not any object belonged to that scene index.
            return true;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction { }
}
