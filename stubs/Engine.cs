// Stand-in for the Unity player loop (UnityEngine): the scene, the message calls, coroutines and level loads.
// The host (example/, tests) builds scenes through SceneBuilder and runs frames of 0.02 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        public static Action<string> SceneBuilder;
        public static List<string> Output = new List<string>();
        static List<GameObject> objects = new List<GameObject>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static bool building;
        static string pendingLoad;
        static int frame;
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        public static void Print(string line)
        {
            Output.Add(line);
            Console.WriteLine(line);
        }

        public static GameObject[] SceneObjects() { return objects.ToArray(); }

        public static void ToPrefab(GameObject go)
        {
            go.inScene = false;
            objects.Remove(go);
            foreach (Transform child in go.transform.children) ToPrefab(child.gameObject);
        }

        internal static void AddToScene(GameObject go)
        {
            List<GameObject> added = new List<GameObject>();
            Register(go, added);
            if (!building) Wake(added);
        }

        static void Register(GameObject go, List<GameObject> added)
        {
            go.inScene = true;
            objects.Add(go);
            added.Add(go);
            foreach (Transform child in go.transform.children) Register(child.gameObject, added);
        }

        static void Wake(List<GameObject> added)
        {
            foreach (GameObject go in added)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray()) Awaken(c as MonoBehaviour);
            }
        }

        static void Awaken(MonoBehaviour b)
        {
            if (b == null || b.awoken || b.destroyed) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Added(Component c)
        {
            if (!building && c.gameObject.activeInHierarchy) Awaken(c as MonoBehaviour);
        }

        internal static List<Behaviour> LiveBehaviours(GameObject root)
        {
            List<Behaviour> live = new List<Behaviour>();
            foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>())
            {
                if (b.enabled && b.awoken) live.Add(b);
            }
            return live;
        }

        internal static void ActiveChanged(GameObject root, List<Behaviour> before)
        {
            if (building) return;
            foreach (Behaviour b in before)
            {
                if (!b.gameObject.activeInHierarchy)
                {
                    Call(b, "OnDisable");
                    StopCoroutines((MonoBehaviour)b, null);
                }
            }
            foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>())
            {
                if (!b.awoken) Awaken(b);
                else if (b.enabled && !before.Contains(b)) Call(b, "OnEnable");
            }
        }

        /// <summary>
        /// Destroying calls OnDisable on live behaviours but never OnDestroy, here and in
        /// DestroyComponent, unlike Unity, which calls OnDestroy on each awoken behaviour of a
        /// destroyed object.
        /// </summary>
        internal static void DestroyObject(GameObject go)
        {
            foreach (Behaviour b in LiveBehaviours(go))
            {
                if (b.gameObject.activeInHierarchy) Call(b, "OnDisable");
            }
            go.transform.Attach(null);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        internal static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.isActiveAndEnabled && b.awoken) Call(b, "OnDisable");
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
                    }
                }
                methods[key] = m;
            }
            return m;
        }

        // Calls a message method on a behaviour; an exception is logged, as the player does, and play goes on.
        internal static bool Call(Component c, string name, object value = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1) args = new object[] { value ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
            try
            {
                object result = m.Invoke(c, args);
                if (result is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)result, null);
            }
            catch (TargetInvocationException e)
            {
                Exception inner = e.InnerException;
                Debug.LogError(inner.GetType().Name + ": " + inner.Message + " in " + c.GetType().Name + "." + name + Where(inner));
            }
            return true;
        }

        static string Where(Exception e)
        {
            string trace = e.StackTrace ?? string.Empty;
            int i = trace.IndexOf(" in ");
            if (i < 0) return string.Empty;
            int end = trace.IndexOf('\n', i);
            return " (" + (end < 0 ? trace.Substring(i + 4) : trace.Substring(i + 4, end - i - 4)).Trim() + ")";
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = name };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == owner && (name == null || co.methodName == name)) co.done = true;
            }
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogError(e.GetType().Name + ": " + e.Message + " in coroutine " + co.owner.GetType().Name + "." + (co.methodName ?? "?") + Where(e));
                return;
            }
            co.waitingFor = co.routine.Current;
            co.yieldFrame = frame;
            WaitForSeconds w = co.waitingFor as WaitForSeconds;
            if (w != null) co.resumeAt = Time.time + w.seconds;
        }

        /// <summary>
        /// Any yielded value other than WaitForSeconds or a Coroutine, null included, resumes in
        /// the next frame's coroutine pass after Update, whereas in Unity WaitForEndOfFrame and
        /// WaitForFixedUpdate resume at their own points in the frame.
        /// </summary>
        static bool Ready(Coroutine co)
        {
            if (co.yieldFrame >= frame) return false;
            if (co.waitingFor is WaitForSeconds) return Time.time >= co.resumeAt - 1e-5f;
            if (co.waitingFor is Coroutine) return ((Coroutine)co.waitingFor).done;
            return true;
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.enabled && !b.destroyed && b.awoken) yield return b;
                }
            }
        }

        static void Phase(string name)
        {
            foreach (MonoBehaviour b in Running())
            {
                if (b.started && b.isActiveAndEnabled) Call(b, name);
            }
        }

        /// <summary>
        /// Each frame advances time by a fixed 0.02 s times timeScale and runs FixedUpdate exactly
        /// once whenever timeScale is above zero, unlike Unity, whose frame time is measured and
        /// whose FixedUpdate runs once per elapsed fixed step, possibly not at all or several times
        /// in a frame.
        /// </summary>
        public static void Frame()
        {
            frame++;
            foreach (MonoBehaviour b in Running())
            {
                if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            }
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            if (Time.timeScale > 0) Phase("FixedUpdate");
            Phase("Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co)) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
            Phase("LateUpdate");
            Input.EndFrame();
            if (pendingLoad != null)
            {
                string name = pendingLoad;
                pendingLoad = null;
                LoadScene(name);
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        internal static void RequestLoad(string name) { pendingLoad = name; }

        public static void LoadScene(string name)
        {
            Print("[load] " + name);
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyObject(go);
            }
            coroutines.RemoveAll(c => !c.owner);
            Time.timeSinceLevelLoad = 0;
            Application.loadedLevelName = name;
            List<GameObject> before = new List<GameObject>(objects);
            building = true;
            try
            {
                if (SceneBuilder != null) SceneBuilder(name);
            }
            finally
            {
                building = false;
            }
            Wake(objects.FindAll(o => !before.Contains(o)));
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in Running()) Call(b, "OnApplicationPause", paused);
        }
    }
}
