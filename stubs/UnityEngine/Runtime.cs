// Stand-in for Unity's player loop internals: object registry, Unity messages, lifecycle, coroutines, Invoke, Destroy, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Engine
    {
        enum Phase { None, Fixed, EndOfFrame }

        // Live scene objects and components (DontDestroyOnLoad ones included, assets excluded), in creation order.
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Component> s_components = new List<Component>();
        static bool s_dirty;
        // > 0 while a resource builder runs: every GameObject created then is an asset.
        static int s_assetMode;
        static readonly HashSet<Object> s_plainAssets = new HashSet<Object>(ReferenceEqualityComparer.Instance);
        // Non-null while a scene builder runs: the MonoBehaviours created, awoken when the builder returns.
        static List<MonoBehaviour> s_building;
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        sealed class PendingInvoke { public MonoBehaviour target; public string method; public double due; }
        static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();
        static readonly List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
        internal static int s_frame;
        static bool s_inFrame;
        static Phase s_phase;
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static bool InFixedStep => s_phase == Phase.Fixed;

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            if (s_assetMode > 0) go.m_asset = true;
            else s_objects.Add(go);
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_go = go;
            go.m_components.Add(c);
            if (c is Transform t) go.m_transform = t;
            if (!go.m_asset) s_components.Add(c);
        }

        static void Compact()
        {
            if (!s_dirty) return;
            s_objects.RemoveAll(g => g.m_destroyed);
            s_components.RemoveAll(c => c.m_destroyed);
            s_dirty = false;
        }

        static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject>();
            void Add(Transform t) { list.Add(t.m_go); foreach (var c in t.m_children) Add(c); }
            Add(go.m_transform);
            return list;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            if (type == typeof(GameObject))
            {
                foreach (var g in s_objects) if (!g.m_destroyed && g.activeInHierarchy) yield return g;
                yield break;
            }
            foreach (var c in s_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c) && c.m_go.activeInHierarchy) yield return c;
        }

        static void MakeAsset(GameObject root)
        {
            foreach (var g in Subtree(root))
            {
                g.m_asset = true;
                s_objects.Remove(g);
                foreach (var c in g.m_components) s_components.Remove(c);
            }
        }

        /// <summary>A component on a new GameObject outside the scene (no messages, kept through loads).</summary>
        internal static T CreateAsset<T>(string name) where T : Component
        {
            s_assetMode++;
            try { return new GameObject(name).AddComponent<T>(); }
            finally { s_assetMode--; }
        }

        static bool IsAsset(Object o) =>
            o is GameObject g ? g.m_asset : o is Component c ? c.m_go != null && c.m_go.m_asset : s_plainAssets.Contains(o);

        // ---- components and lifecycle ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            // A destroyed GameObject throws InvalidOperationException here, where Unity throws its
            // MissingReferenceException.
            if (!go) throw new InvalidOperationException("AddComponent on a destroyed GameObject.");
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_transform is RectTransform)) ReplaceTransform(go);
                return go.m_transform;
            }
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: " + type + " is not a concrete Component type.");
            // UI components require a RectTransform, as their [RequireComponent] does in Unity.
            if (type.Namespace == "UnityEngine.UI" && !(go.m_transform is RectTransform)) ReplaceTransform(go);
            var c = (Component)Activator.CreateInstance(type, true);
            InitSerialized(c, 0);
            Attach(go, c);
            if (c is MonoBehaviour mb) Awaken(mb);
            return c;
        }

        static void Awaken(MonoBehaviour mb)
        {
            if (mb.m_go.m_asset) return;
            if (s_building != null) { mb.m_deferred = true; s_building.Add(mb); }
            else RefreshComponent(mb);
        }

        // A UI object's Transform becomes a RectTransform in the same place of the hierarchy.
        static void ReplaceTransform(GameObject go)
        {
            var old = go.m_transform;
            var rt = new RectTransform
            {
                m_localPosition = old.m_localPosition, m_localRotation = old.m_localRotation, m_localScale = old.m_localScale,
                m_parent = old.m_parent, m_children = old.m_children, m_go = go,
            };
            if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            foreach (var c in rt.m_children) c.m_parent = rt;
            go.m_components[go.m_components.IndexOf(old)] = rt;
            go.m_transform = rt;
            old.m_destroyed = true;
            if (!go.m_asset) { s_components.Add(rt); s_dirty = true; }
        }

        /// <summary>Brings every MonoBehaviour of the subtree to the state its activity asks for.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go == null || go.m_asset || go.m_destroyed) return;
            foreach (var g in Subtree(go))
                foreach (var c in g.m_components.ToArray())
                    if (c is MonoBehaviour mb) RefreshComponent(mb);
        }

        /// <summary>Awake once the object is active in hierarchy; OnEnable/OnDisable as active-and-enabled changes;
        /// deactivation stops the coroutines.</summary>
        internal static void RefreshComponent(MonoBehaviour mb)
        {
            if (mb.m_deferred || mb.m_destroyed || mb.m_go == null || mb.m_go.m_asset) return;
            if (!mb.m_awoken && mb.m_go.activeInHierarchy)
            {
                mb.m_awoken = true;
                SendMessageTo(mb, "Awake");
            }
            bool active = mb.m_go.activeInHierarchy;
            bool should = active && mb.m_enabled && !mb.m_destroyed;
            if (should && !mb.m_onEnabled)
            {
                mb.m_onEnabled = true;
                SendMessageTo(mb, "OnEnable");
            }
            else if (!should && mb.m_onEnabled)
            {
                mb.m_onEnabled = false;
                SendMessageTo(mb, "OnDisable");
            }
            if (!active) StopCoroutines(mb, c => true);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                bool any = false;
                foreach (var c in s_components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_started || !mb.m_onEnabled || mb.m_destroyed || mb.m_deferred) continue;
                    mb.m_started = true;
                    any = true;
                    var m = Messages(mb)[0];
                    if (m != null && Call(mb, m, null) is IEnumerator routine) StartCoroutine(mb, routine, null);
                }
                if (!any) break;
            }
        }

        // The per-frame messages, looked up once per type: Start, FixedUpdate, Update, LateUpdate.
        static readonly string[] s_frameMessages = { "Start", "FixedUpdate", "Update", "LateUpdate" };
        static readonly Dictionary<Type, MethodInfo[]> s_messageTables = new Dictionary<Type, MethodInfo[]>();

        static MethodInfo[] Messages(MonoBehaviour mb)
        {
            if (mb.m_messages != null) return mb.m_messages;
            var type = mb.GetType();
            if (!s_messageTables.TryGetValue(type, out var table))
                s_messageTables[type] = table = Array.ConvertAll(s_frameMessages, n => FindMethod(type, n, 0));
            return mb.m_messages = table;
        }

        /// <summary>Calls a per-frame message (index into s_frameMessages) on every started, enabled MonoBehaviour of an active object.</summary>
        static void Broadcast(int message)
        {
            foreach (var c in s_components.ToArray())
                if (c is MonoBehaviour mb && mb.m_started && mb.m_onEnabled && !mb.m_destroyed)
                {
                    var m = Messages(mb)[message];
                    if (m != null) Call(mb, m, null);
                }
        }

        // ---- reflection ----

        /// <summary>The most derived method of that name (private ones too); argc -1 takes any parameter count.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (s_methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && (argc < 0 || m.GetParameters().Length == argc)) { found = m; break; }
            s_methods[key] = found;
            return found;
        }

        /// <summary>Calls the message if the component has it (with arg when it takes one); exceptions are logged, as Unity does.</summary>
        internal static object SendMessageTo(MonoBehaviour mb, string message, object arg = null)
        {
            var m = FindMethod(mb.GetType(), message, arg == null ? 0 : 1) ?? FindMethod(mb.GetType(), message, arg == null ? 1 : 0);
            if (m == null) return null;
            return Call(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
        }

        static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (ArgumentException e) { Report(e); }
            catch (TargetParameterCountException e) { Report(e); }
            return null;
        }

        internal static void Report(Exception e)
        {
            errors.Add(e);
            Debug.LogException(e);
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (mb.m_go == null || !mb.m_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_owner = mb, m_routine = routine, m_methodName = methodName };
            s_coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.m_routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more || c.m_done) { c.m_done = true; return; }
            var y = c.m_routine.Current;
            c.m_wait = y;
            c.m_endOfFrame = y is WaitForEndOfFrame;
            c.m_resumeFrame = c.m_endOfFrame && s_inFrame && s_phase < Phase.EndOfFrame ? s_frame : s_frame + 1;
            if (y is WaitForSeconds w) c.m_resumeTime = Time.s_time + w.m_seconds;
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.m_done || c.m_endOfFrame != endOfFrame || s_frame < c.m_resumeFrame) return false;
            switch (c.m_wait)
            {
                case WaitForSeconds _: return Time.s_time >= c.m_resumeTime - 1e-6;
                case Coroutine other: return other.m_done;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case AsyncOperation op: return op.m_done;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in s_coroutines.ToArray())
                if (!c.m_done && c.m_owner && Ready(c, endOfFrame)) Step(c);
            s_coroutines.RemoveAll(c => c.m_done);
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
        {
            foreach (var c in s_coroutines)
                if (c.m_owner == (object)mb && !c.m_done && which(c)) c.m_done = true;
        }

        internal static void ScheduleInvoke(MonoBehaviour mb, string method, float time) =>
            s_invokes.Add(new PendingInvoke { target = mb, method = method, due = Time.s_time + time });

        static void RunInvokes()
        {
            var due = s_invokes.FindAll(i => Time.s_time >= i.due - 1e-6);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (var inv in due)
            {
                if (!s_invokes.Remove(inv) || !inv.target) continue;
                var m = FindMethod(inv.target.GetType(), inv.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                else Call(inv.target, m, null);
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (!obj) return;
            if (IsAsset(obj)) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
            s_destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_time + t));
        }

        static void ProcessDestroys()
        {
            while (true)
            {
                var due = s_destroys.FindAll(d => Time.s_time >= d.Value - 1e-6);
                if (due.Count == 0) break;
                s_destroys.RemoveAll(d => Time.s_time >= d.Value - 1e-6);
                foreach (var d in due) DestroyNow(d.Key, true);
            }
            Compact();
        }

        static void DestroyNow(Object o, bool messages)
        {
            if (o.m_destroyed) return;
            if (o is GameObject go)
            {
                var tree = Subtree(go);
                if (messages)
                {
                    foreach (var g in tree)
                        foreach (var c in g.m_components.ToArray())
                            if (c is MonoBehaviour mb && mb.m_onEnabled) { mb.m_onEnabled = false; SendMessageTo(mb, "OnDisable"); }
                    foreach (var g in tree)
                        foreach (var c in g.m_components.ToArray())
                            if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) SendMessageTo(mb, "OnDestroy");
                }
                go.m_transform.m_parent?.m_children.Remove(go.m_transform);
                foreach (var g in tree)
                {
                    foreach (var c in g.m_components) Kill(c);
                    g.m_destroyed = true;
                }
                s_dirty = true;
            }
            else if (o is Component comp)
            {
                if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                if (messages && comp is MonoBehaviour mb)
                {
                    if (mb.m_onEnabled) { mb.m_onEnabled = false; SendMessageTo(mb, "OnDisable"); }
                    if (mb.m_awoken) SendMessageTo(mb, "OnDestroy");
                }
                comp.m_go?.m_components.Remove(comp);
                Kill(comp);
            }
            else o.m_destroyed = true;
        }

        static void Kill(Component c)
        {
            c.m_destroyed = true;
            s_dirty = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, x => true);
                s_invokes.RemoveAll(i => i.target == (object)mb);
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var srcRoot = original as GameObject ?? (original as Component)?.m_go;
            if (srcRoot == null)
            {
                var copy = (Object)New(original.GetType());
                CopyFields(original, copy, map, 0);
                copy.m_name = original.m_name + "(Clone)";
                return copy;
            }
            var tree = Subtree(srcRoot);
            var pairs = new List<KeyValuePair<Component, Component>>();
            foreach (var g in tree)
            {
                var n = new GameObject(g.m_name, false) { m_tag = g.m_tag, m_activeSelf = g.m_activeSelf };
                map[g] = n;
                foreach (var c in g.m_components)
                {
                    var nc = (Component)New(c.GetType());
                    Attach(n, nc);
                    map[c] = nc;
                    pairs.Add(new KeyValuePair<Component, Component>(c, nc));
                }
            }
            foreach (var g in tree)
            {
                var nt = ((GameObject)map[g]).m_transform;
                foreach (var ch in g.m_transform.m_children)
                {
                    var nch = (Transform)map[ch];
                    nch.m_parent = nt;
                    nt.m_children.Add(nch);
                }
            }
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
            var root = (GameObject)map[srcRoot];
            root.m_name = srcRoot.m_name + "(Clone)";
            root.m_transform.m_localPosition = position ?? srcRoot.m_transform.position;
            root.m_transform.m_localRotation = rotation ?? srcRoot.m_transform.rotation;
            foreach (var p in pairs)
                if (p.Value is MonoBehaviour mb && s_building != null && !root.m_asset) { mb.m_deferred = true; s_building.Add(mb); }
            if (s_building == null) Refresh(root);
            return (Object)map[original];
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static bool IsEngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);

        static bool IsSystemType(Type t) => t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal);

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool IsCollection(Type t) => t.IsArray || IsList(t);

        // What Unity serializes in a script (no nested arrays or Lists): primitives, strings, enums, engine objects and value types,
        // [Serializable] classes and structs, and arrays and Lists of them.
        static bool Serialized(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && !IsCollection(t.GetElementType()) && Serialized(t.GetElementType());
            if (IsList(t)) return !IsCollection(t.GetGenericArguments()[0]) && Serialized(t.GetGenericArguments()[0]);
            if (IsSystemType(t)) return false;
            if (t.IsValueType && IsEngineType(t)) return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>As Unity's serializer does for a new script: its null serialized fields become "", an empty
        /// array or List, or a new [Serializable] object (engine object references stay null).</summary>
        static void InitSerialized(object o, int depth)
        {
            for (var t = o.GetType(); t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public))
                {
                    var ft = f.FieldType;
                    // Only public fields are filled, so a private [SerializeField] field of a
                    // script stays null here, while Unity's serializer gives it the same empty
                    // value as a public one.
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !Serialized(ft) || f.GetValue(o) != null) continue;
                    if (ft == typeof(string)) f.SetValue(o, "");
                    else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType) f.SetValue(o, Activator.CreateInstance(ft));
                    else if (!ft.IsValueType && !typeof(Object).IsAssignableFrom(ft) && depth < 7)
                    {
                        var v = New(ft);
                        InitSerialized(v, depth + 1);
                        f.SetValue(o, v);
                    }
                }
        }

        /// <summary>Copies what Instantiate copies: every field of engine types but the [NonSerialized] bookkeeping,
        /// and the serialized (public) fields of scripts; the rest keeps its constructor value.</summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    // Script fields are copied only when public, so a private [SerializeField]
                    // field keeps its constructor value on the clone, unlike Unity, which copies
                    // it as serialized data.
                    if (!engine && (!f.IsPublic || !Serialized(f.FieldType))) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
                }
            }
        }

        // References into the copied hierarchy point to the copies; arrays, Lists and [Serializable] objects are copied.
        static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var t = v.GetType();
            // Structs come back as they are, not copied field by field: a [Serializable] struct's
            // Lists, arrays and nested objects stay shared with the original, and its object
            // references are not remapped to the clone, whereas Unity copies and remaps them.
            if (t.IsValueType || v is string) return v;
            if (v is Delegate d) return RemapDelegate(d, map);
            if (depth > 8) return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (IsList(t))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) copy.Add(CloneValue(e, map, depth + 1));
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !IsSystemType(t))
            {
                var copy = New(t);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }

        static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            var parts = d.GetInvocationList();
            bool changed = false;
            for (int i = 0; i < parts.Length; i++)
                if (parts[i].Target is Object o && map.TryGetValue(o, out var n))
                {
                    parts[i] = Delegate.CreateDelegate(parts[i].GetType(), n, parts[i].Method);
                    changed = true;
                }
            return changed ? Delegate.Combine(parts) : d;
        }
    }
}
