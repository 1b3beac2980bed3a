// Stand-in for Unity's player loop (Unity does not run here): the live objects, the lifecycle messages called by
// reflection (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, ...), destroying at the end
// of the frame, scene loading, coroutines and the hierarchy clone behind Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Runtime
    {
        internal static readonly List<Object> objects = new List<Object>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool building;

        internal static void Register(Object o) => objects.Add(o);

        internal static bool IsActive(Object o) => o switch
        {
            GameObject g => g.activeInHierarchy,
            Behaviour b => b.isActiveAndEnabled,
            Component c => c.gameObject.activeInHierarchy,
            _ => true,
        };

        internal static Component AddComponentRaw(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            Register(c);
            return c;
        }

        static MethodInfo Find(Type type, string name, int parameterCount)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameterCount);
            return methods[(type, name)] = m;
        }

        internal static bool Has(Object target, string name) => Find(target.GetType(), name, 0) != null;

        /// <summary>Sends one lifecycle message; an exception is logged, as Unity does, and the frame goes on.</summary>
        internal static void Call(Object target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null) return;
            try
            {
                // Any message whose method returns an enumerator is run as a coroutine here; Unity
                // allows that for Start but not for Awake, Update, LateUpdate or OnGUI.
                if (m.Invoke(target, args) is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject go) => go.components.OfType<MonoBehaviour>().Where(b => !b.destroyed).ToList();

        /// <summary>Objects of the subtree that were or become active with <paramref name="go"/>.</summary>
        static List<GameObject> ActiveSubtree(GameObject go)
        {
            var list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform child in list[i].transform)
                    if (child.gameObject.activeSelf) list.Add(child.gameObject);
            return list;
        }

        static void Wake(MonoBehaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void OnAdded(Component c)
        {
            if (!building && c is MonoBehaviour b) Wake(b);
        }

        internal static void OnBecameActive(GameObject go)
        {
            if (building) return;
            foreach (GameObject g in ActiveSubtree(go))
                foreach (MonoBehaviour b in Behaviours(g)) Wake(b);
        }

        internal static void OnBecameInactive(GameObject go, bool alreadyInactive = false)
        {
            foreach (GameObject g in ActiveSubtree(go))
                foreach (MonoBehaviour b in Behaviours(g))
                {
                    Coroutines.Stop(b, c => true);
                    if (b.awoken && b.enabled) Call(b, "OnDisable");
                }
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is Component comp && !(obj is Transform))
            {
                if (comp is MonoBehaviour b) Dispose(b, comp.gameObject.activeInHierarchy);
                comp.gameObject.components.Remove(comp);
                Kill(comp);
                return;
            }
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            var all = new List<GameObject> { go };
            for (int i = 0; i < all.Count; i++) foreach (Transform child in all[i].transform) all.Add(child.gameObject);
            foreach (GameObject g in all)
                foreach (MonoBehaviour b in Behaviours(g)) Dispose(b, g.activeInHierarchy);
            go.transform.parent?.children.Remove(go.transform);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components) Kill(c);
                Kill(g);
            }
        }

        static void Dispose(MonoBehaviour b, bool active)
        {
            Coroutines.Stop(b, c => true);
            if (active && b.awoken && b.enabled) Call(b, "OnDisable");
            if (b.awoken) Call(b, "OnDestroy");
        }

        static void Kill(Object o)
        {
            o.destroyed = true;
            objects.Remove(o);
        }

        /// <summary>Destroys every object not kept on load (or all of them), builds the new scene with the lifecycle
        /// waiting, then wakes every new component in creation order.</summary>
        internal static void LoadScene(Action build, bool destroyAll = false)
        {
            foreach (GameObject root in objects.OfType<GameObject>().Where(g => g.transform.parent == null && (destroyAll || !g.keepOnLoad)).ToList())
                DestroyNow(root);
            destroyQueue.Clear();
            if (build == null) return;
            int first = objects.Count;
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (MonoBehaviour b in objects.Skip(first).OfType<MonoBehaviour>().ToList())
                if (!b.awoken) Wake(b);
        }

        static List<MonoBehaviour> Live() =>
            objects.OfType<MonoBehaviour>().Where(b => b.awoken && b.isActiveAndEnabled).ToList();

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour b in Live()) if (!b.destroyed && b.isActiveAndEnabled) Call(b, message, args);
        }

        internal static void Frame()
        {
            List<MonoBehaviour> live = Live();
            foreach (MonoBehaviour b in live)
                if (!b.started && !b.destroyed && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in live) if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, "Update");
            Coroutines.Tick();
            foreach (MonoBehaviour b in Live()) if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, "LateUpdate");
            GUILayout.BeginFrame();
            // OnGUI runs once per frame here, while Unity calls it at least twice per frame, for
            // the layout and repaint events, and again for each input event.
            foreach (MonoBehaviour b in Live()) if (Has(b, "OnGUI") && !b.destroyed && b.isActiveAndEnabled) Call(b, "OnGUI");
            GUILayout.EndFrame();
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }


    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float seconds;
        float until = -1;
        public WaitForSecondsRealtime(float time) { seconds = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + seconds;
                return Time.realtimeSinceStartup < until;
            }
        }
    }

    /// <summary>A running coroutine: a stack of nested enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> ready;
        internal bool done;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in running.Where(c => c.owner == (object)owner && which(c)).ToList())
            {
                c.done = true;
                running.Remove(c);
            }
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is CustomYieldInstruction custom) { c.ready = () => !custom.keepWaiting; return; }
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.ready = Wait(y);
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        static Func<bool> Wait(object y)
        {
            int frame = Time.frameCount;
            switch (y)
            {
                case WaitForSeconds w:
                    float until = Time.time + w.seconds;
                    return () => Time.time >= until;
                case Coroutine other:
                    return () => other.done;
                default:
                    // Any other yielded value, null or a WaitForEndOfFrame included, resumes on
                    // the next frame's tick after Update; Unity resumes WaitForEndOfFrame at the
                    // end of the same frame and WaitForFixedUpdate after the physics step.
                    return () => Time.frameCount > frame;
            }
        }

        internal static void Tick()
        {
            foreach (Coroutine c in running.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed) { Finish(c); continue; }
                if (c.ready()) Step(c);
            }
        }
    }

    /// <summary>Instantiate: clones a hierarchy with new component instances, then copies every serialised field,
    /// pointing references inside the cloned hierarchy at their clones.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, bool deferActivation = false)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // An object outside a hierarchy is copied shallowly, so its list and array fields
                // stay shared with the original; Unity's Instantiate copies serialised fields, so
                // the clone gets its own lists and arrays.
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToList()) if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            Vector3 world = source.transform.position;
            if (parent != null)
            {
                root.transform.SetParentQuiet(parent);
                if (worldPositionStays) root.transform.position = world;
            }
            if (!deferActivation) Activate(root);
            return original is GameObject ? root : map[original];
        }

        internal static void Activate(Object clone)
        {
            GameObject root = clone as GameObject ?? (clone as Component)?.gameObject;
            if (root != null && root.activeInHierarchy) Runtime.OnBecameActive(root);
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.SetActiveQuiet(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
                if (!(c is Transform) && !c.destroyed) map[c] = Runtime.AddComponentRaw(go, c.GetType());
            foreach (Transform child in source.transform)
                CloneTree(child.gameObject, map).transform.SetParentQuiet(go.transform);
            return go;
        }

        static IEnumerable<FieldInfo> SerialisedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.Name == "isEnabled") && !f.IsNotSerialized && !f.IsInitOnly
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerialisedFields(from.GetType()))
                if (Copyable(f.FieldType)) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        /// <summary>What Unity serialises: values, strings, objects, arrays, lists and [Serializable] classes.</summary>
        static bool Copyable(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
            || (t.IsGenericType ? t.GetGenericTypeDefinition() == typeof(List<>) : !t.IsInterface && (t.Attributes & TypeAttributes.Serializable) != 0);

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null array, list or Serializable class field stays null in the clone; Unity's
                // serialisation gives the clone an empty array or list and a new instance of the
                // class.
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object clone) ? clone : o;
                case string _: return value;
                case Array array:
                    Array a = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) a.SetValue(Copy(array.GetValue(i), map), i);
                    return a;
                case IList list when value.GetType().IsGenericType:
                    var l = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) l.Add(Copy(item, map));
                    return l;
            }
            Type type = value.GetType();
            if (type.IsValueType) return value;
            object copy = Activator.CreateInstance(type, true);
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
