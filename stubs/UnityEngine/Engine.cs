// Stand-in for the Unity engine's player loop: message dispatch by name, activation, the frame
// (Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end of frame, Destroy) and
// Instantiate. Internal: the scripts reach it through the engine API, the host through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<(Object obj, float time)> destroys = new List<(Object, float)>();
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static bool loading, buildingAsset;
        static float fixedAccumulator;
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToList()) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            assets.Clear();
            fixedAccumulator = 0;
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && list.All(o => o.GetBaseDefinition() != m.GetBaseDefinition())));
            return methods[(type, name)] = list.ToArray();
        }

        internal static object Invoke(MonoBehaviour target, string name, object arg, out bool found)
        {
            MethodInfo[] ms = Methods(target.GetType(), name);
            found = ms.Length > 0;
            if (!found) return null;
            MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1)) ?? ms[0];
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // An exception from a script method propagates out of the frame to the host and
                // ends that frame, whereas Unity logs such exceptions and goes on with the
                // remaining scripts.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static void Call(MonoBehaviour target, string name, object arg) => Invoke(target, name, arg, out _);

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake", null);
            if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null);
        }

        static IEnumerable<GameObject> ActiveTree(GameObject go)
        {
            if (!go.activeSelf) yield break;
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in ActiveTree(child.gameObject)) yield return g;
        }

        internal static void Activate(GameObject root)
        {
            foreach (GameObject go in ActiveTree(root).ToList())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!go.activeInHierarchy) break;
                    if (!mb.awoken) Wake(mb);
                    else if (mb.enabled) Call(mb, "OnEnable", null);
                }
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (GameObject go in ActiveTree(root).ToList())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>())
                {
                    if (mb.awoken && mb.enabled) Call(mb, "OnDisable", null);
                    foreach (Coroutine c in coroutines.Where(c => c.owner == mb)) c.done = true;
                }
        }

        internal static void Send(GameObject go, string name, object arg, SendMessageOptions options, bool broadcast)
        {
            bool received = false;
            IEnumerable<GameObject> targets = broadcast ? ActiveTree(go).ToList() : new List<GameObject> { go };
            foreach (GameObject target in targets)
            {
                if (!target.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in target.components.OfType<MonoBehaviour>().ToList())
                {
                    Invoke(mb, name, arg, out bool found);
                    received |= found;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (Live(mb) && mb.started) Call(mb, message, null);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, methodName = name, owner = owner };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.advancedFrame = Time.frameCount;
            if (!c.routine.MoveNext())
            {
                c.done = true;
                return;
            }
            object wait = c.routine.Current;
            if (wait is IEnumerator nested) wait = StartCoroutine(c.owner, nested, null);
            c.waitFor = wait;
            if (wait is WaitForSeconds ws) c.resumeAt = Time.time + ws.seconds;
            if (wait is WaitForSecondsRealtime wr) c.resumeAt = Time.realtimeSinceStartup + wr.seconds;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                object w = c.waitFor;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= c.resumeAt - 1e-5f;
                else if (w is WaitForSecondsRealtime) ready = Time.realtimeSinceStartup >= c.resumeAt - 1e-5f;
                else if (w is Coroutine inner) ready = inner.done;
                else ready = c.advancedFrame < Time.frameCount;
                if (ready) Advance(c);
            }
        }

        internal static void Frame(float dt)
        {
            Time.frameCount++;
            Time.time += dt;
            Time.unscaledTime += dt;
            // Real time advances by the simulated step, not by the wall clock as in Unity, so
            // realtime waits follow the frames the host runs.
            Time.realtimeSinceStartup += dt;
            Time.deltaTime = Time.unscaledDeltaTime = dt;

            foreach (MonoBehaviour mb in behaviours.ToList())
                if (Live(mb) && !mb.started)
                {
                    mb.started = true;
                    Call(mb, "Start", null);
                }

            fixedAccumulator += dt;
            // No cap like Unity's maximum delta time applies: a long step runs as many FixedUpdate
            // calls as fit. For example, dt 0.1 with fixedDeltaTime 0.02 gives five calls, and the
            // small tolerance keeps float drift from dropping the fifth.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
            }
            Time.deltaTime = dt;

            Each("Update");
            foreach (var i in invokes.Where(i => i.time <= Time.time + 1e-5f).ToList())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed) Call(i.owner, i.method, null);
            }
            RunCoroutines(false);
            Each("LateUpdate");
            RunCoroutines(true);
            coroutines.RemoveAll(c => c.done);

            foreach (var d in destroys.Where(d => d.time <= Time.time + 1e-5f).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if ((object)obj != null) destroys.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.SetParent(null, false);
                objects.Remove(go);
            }
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable", null);
                if (mb.awoken) Call(mb, "OnDestroy", null);
                behaviours.Remove(mb);
                foreach (Coroutine co in coroutines.Where(co => co.owner == mb)) co.done = true;
                invokes.RemoveAll(i => i.owner == mb);
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        internal static Object Instantiate(Object original, Action<Transform> place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            GameObject clone = Clone(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from)
                    CopyFields(from, (Component)pair.Value, map);
            place?.Invoke(clone.transform);
            if (clone.activeInHierarchy) Activate(clone);
            return map[original];
        }

        static GameObject Clone(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.active = src.activeSelf;
            if (src.transform.GetType() != typeof(Transform)) go.AddComponent(src.transform.GetType());
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Component c in src.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                if (copy is MonoBehaviour mb) behaviours.Add(mb);
            }
            foreach (Transform child in src.transform.children) Clone(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t == typeof(Transform) && f.Name != "localPosition" && f.Name != "localRotation" && f.Name != "localScale") continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (from is MonoBehaviour mb) ((MonoBehaviour)to).isEnabled = mb.enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Other reference values, such as a List<int> or a plain serializable class, are
            // returned unchanged, so the clone and the original share one instance; Unity's
            // instantiation gives the clone its own copy.
            return value;
        }
    }
}
