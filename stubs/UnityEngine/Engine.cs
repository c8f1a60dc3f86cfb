// Stand-in for the Unity engine's player loop and scene loading (UnityEngine, UnityEngine.SceneManagement).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The engine's part that the host drives: frames, scene loads and the objects of the scene.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static bool loading, inFrame;
        internal static string pendingLoad;
        internal static AsyncOperation pendingAsync;
        static List<Routine> routines = new List<Routine>();
        static List<(float time, Object obj)> delayed = new List<(float, Object)>();
        internal static int frameCount;
        public static bool quit;

        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public int frame;
            public float resumeAt;
        }

        // Everything back to a new start: no objects, no time passed, no input, camera and recorder off.
        public static void Reset()
        {
            objects.Clear(); kept.Clear(); routines.Clear(); delayed.Clear();
            pendingLoad = null; pendingAsync = null; quit = false; frameCount = 0;
            Time.time = 0; Application.targetFrameRate = 0; Input.Clear();
            Screen.SetResolution(1920, 1080, true); Screen.dpi = 0; Screen.orientation = ScreenOrientation.Landscape;
            Vuforia.CameraDevice.Instance = new Vuforia.CameraDevice();
            cn.sharerec.ShareREC.Reset();
            Resources.cache.Clear();
        }

        // An object made by the host that is not part of the scene, such as a prefab or a bundle's model.
        public static GameObject Prefab(GameObject go)
        {
            foreach (var t in go.GetComponentsInChildren<Transform>()) objects.Remove(t.gameObject);
            return go;
        }

        internal static GameObject Lookup(string path, bool includeInactive)
        {
            var parts = path.Split(new[] { '/' }, 2);
            var root = objects.FirstOrDefault(o => o.transform.parent == null && o.name == parts[0] && (includeInactive || o.activeInHierarchy));
            var found = root == null || parts.Length == 1 ? root : root.transform.Find(parts[1])?.gameObject;
            if (found == null && parts.Length == 1)
                found = objects.FirstOrDefault(o => o.name == path && (includeInactive || o.activeInHierarchy));
            return found != null && (includeInactive || found.activeInHierarchy) ? found : null;
        }

        public static GameObject Find(string path) => Lookup(path, true);

        // A script's exception is logged and the frame goes on, as in Unity.
        internal static void Call(MonoBehaviour b, string method)
        {
            try { b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(b, null); }
            catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
        }

        internal static void Awake(MonoBehaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            Call(b, "Awake");
        }

        internal static void Awaken(GameObject root)
        {
            foreach (var b in root.GetComponentsInChildren<MonoBehaviour>()) Awake(b);
        }

        static IEnumerable<MonoBehaviour> Behaviours() => objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        public static void Load(string scene)
        {
            foreach (var o in objects.Where(o => o.transform.parent == null && !kept.Contains(o)).ToList()) Destroy(o, 0);
            Console.WriteLine("[scene] " + scene);
            loading = true;
            try { SceneManager.sceneBuilder(scene); }
            finally { loading = false; }
            foreach (var b in Behaviours()) Awake(b);
        }

        public static void Frame()
        {
            inFrame = true;
            frameCount++;
            // Time moves by exactly 1/targetFrameRate each frame, or 1/60 s with no rate set,
            // unlike Unity, which measures the real time between frames; at a rate of 30 the step
            // is about 0.033 s.
            Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.time += Time.deltaTime;
            var behaviours = Behaviours();
            foreach (var b in behaviours.Where(b => !b.started && !b.destroyed)) { b.started = true; Call(b, "Start"); }
            foreach (var b in behaviours.Where(b => !b.destroyed && b.gameObject.activeInHierarchy)) Call(b, "Update");
            Resume(r => !(r.wait is WaitForEndOfFrame));
            foreach (var d in delayed.Where(d => d.time <= Time.time).ToList()) { delayed.Remove(d); Destroy(d.obj, 0); }
            Resume(r => r.wait is WaitForEndOfFrame);
            Input.EndFrame();
            inFrame = false;
            // A pending async load gains 0.01 progress per frame up to 0.9, about 90 frames,
            // instead of following real loading as in Unity. Past 0.9 it loads at the frame's end
            // once allowSceneActivation is true.
            if (pendingAsync != null && pendingAsync.progress < 0.9f)
                pendingAsync.progress = Math.Min(0.9f, pendingAsync.progress + 0.01f);
            else if (pendingAsync != null && pendingAsync.allowSceneActivation)
            {
                var op = pendingAsync;
                pendingAsync = null;
                Load(op.scene);
                op.progress = 1;
                op.isDone = true;
            }
            if (pendingLoad != null) { var s = pendingLoad; pendingLoad = null; Load(s); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            routines.Add(r);
            Step(r);
            return new Coroutine { routine = r };
        }

        internal static void StopCoroutine(Coroutine c) => routines.Remove((Routine)c.routine);

        static void Resume(Func<Routine, bool> phase)
        {
            foreach (var r in routines.ToList())
            {
                if (r.owner.destroyed) { routines.Remove(r); continue; }
                if (routines.Contains(r) && phase(r) && Ready(r)) Step(r);
            }
        }

        static bool Ready(Routine r) => r.wait switch
        {
            WaitForEndOfFrame _ => true,
            WaitForSeconds _ => Time.time >= r.resumeAt - 1e-4f,
            AsyncOperation op => op.isDone && frameCount > r.frame,
            WWW www => www.isDone && frameCount > r.frame,
            _ => frameCount > r.frame,
        };

        static void Step(Routine r)
        {
            while (r.stack.Count > 0)
            {
                var top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Console.WriteLine(e); break; }
                if (!more) { r.stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { r.stack.Push(nested); continue; }
                r.wait = top.Current;
                r.frame = frameCount;
                if (r.wait is WaitForSeconds w) r.resumeAt = Time.time + w.seconds;
                return;
            }
            routines.Remove(r);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            // With no delay the object goes at once, unlike Unity, which waits until the current
            // frame's updates are done; scripts later in the same frame already see it gone.
            if (t > 0) { delayed.Add((Time.time + t, obj)); return; }
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) Destroy(child.gameObject, 0);
                go.transform.parentTransform?.children.Remove(go.transform);
                objects.Remove(go);
                kept.Remove(go);
                foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => b.awoken)) Call(b, "OnDestroy");
                foreach (var c in go.components) c.destroyed = true;
            }
            else if (obj is Component c) c.gameObject.components.Remove(c);
            obj.destroyed = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Builds a scene's objects by name: the host's part, since the scene files are not in this code.</summary>
        public static Action<string> sceneBuilder = name => { };

        // Inside a frame the load happens at the frame's end, as in Unity.
        public static void LoadScene(string name)
        {
            if (Engine.inFrame) Engine.pendingLoad = name;
            else Engine.Load(name);
        }
    }
}
