// Stand-in for the Unity engine's player loop (not the real UnityEngine): Host.Frame runs one
// frame of the scene the way Unity would call its scripts. A host program or a test builds the
// scene, sets Input for the frame, and calls Frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Empties the scene and sets time, input and the engine's settings back to their start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) Mark(go);
            objects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            overlaps.Clear();
            Time.Reset();
            Input.Reset();
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            RenderSettings.fog = false;
            QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1);
        }

        /// <summary>One frame: Awake and Start for new behaviours, a physics step, Update,
        /// coroutines, trigger events, camera render events, then the destructions asked for during
        /// the frame.</summary>
        public static void Frame(float deltaTime = 1f / 60)
        {
            Time.Advance(deltaTime);
            foreach (Behaviour b in AllBehaviours().Where(b => !b.awoken && b.gameObject.activeInHierarchy))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (Behaviour b in AllBehaviours().Where(b => !b.started && b.isActiveAndEnabled))
            {
                b.started = true;
                Call(b, "Start");
            }
            // No FixedUpdate is sent, and physics steps once a frame by deltaTime, where Unity
            // steps it at a fixed interval.
            Physics.Simulate(deltaTime);
            // No LateUpdate follows, unlike Unity.
            foreach (Behaviour b in AllBehaviours().Where(b => b.started && b.isActiveAndEnabled))
                Call(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                // Only the object's activity is checked, so a coroutine of a destroyed component
                // on a live object keeps running; Unity stops it.
                if (!c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (Time.time >= c.resumeAt && !Resume(c)) coroutines.Remove(c);
            }
            // Trigger messages come after Update and coroutines here, while Unity sends them from
            // its physics step, before Update.
            Triggers();
            foreach (Camera cam in Live().SelectMany(go => go.components).OfType<Camera>().Where(c => c.enabled).ToList())
            {
                foreach (MonoBehaviour b in cam.gameObject.components.OfType<MonoBehaviour>()) Call(b, "OnPreRender");
                foreach (MonoBehaviour b in cam.gameObject.components.OfType<MonoBehaviour>()) Call(b, "OnPostRender");
            }
            foreach (Object o in pendingDestroy.ToList()) Remove(o);
            pendingDestroy.Clear();
            Input.EndFrame();
        }

        /// <summary>Runs as many frames as make up the given seconds.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60)
        {
            for (int i = (int)Math.Round(seconds / deltaTime); i > 0; i--) Frame(deltaTime);
        }

        internal static IEnumerable<GameObject> Live() { return objects.Where(go => go.activeInHierarchy).ToList(); }

        static List<Behaviour> AllBehaviours() { return objects.SelectMany(go => go.components).OfType<Behaviour>().ToList(); }

        internal static List<Behaviour> LiveBehaviours(GameObject root)
        {
            List<Behaviour> list = root.components.OfType<Behaviour>().Where(b => b.awoken && b.isActiveAndEnabled).ToList();
            foreach (Transform child in root.transform) list.AddRange(LiveBehaviours(child.gameObject));
            return list;
        }

        internal static void Disable(Behaviour b) { if (b.awoken) Call(b, "OnDisable"); }

        internal static MethodInfo Method(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return methods[(type, name, parameters)] = found;
        }

        /// <summary>Calls a message method by name, with or without its one argument.</summary>
        internal static bool Call(Behaviour b, string name, object arg = null)
        {
            MethodInfo m = Method(b.GetType(), name, 1) ?? Method(b.GetType(), name, 0);
            if (m == null) return false;
            try { m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            return true;
        }

        /// <summary>Steps a coroutine; false once it has ended.</summary>
        internal static bool Resume(Coroutine c)
        {
            if (!c.routine.MoveNext()) return false;
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            // Any other yield, a Coroutine included, waits one frame, while Unity waits for a
            // yielded Coroutine to end.
            c.resumeAt = wait != null ? Time.time + wait.seconds : Time.time + Time.deltaTime * 0.5f;
            return true;
        }

        /// <summary>OnTriggerEnter and OnTriggerExit go to both objects when two enabled colliders'
        /// boxes start or stop overlapping and one of them is a trigger; a pair whose collider is
        /// disabled or gone is dropped without an exit, as in Unity.</summary>
        static void Triggers()
        {
            List<Collider> cols = Live().SelectMany(go => go.components).OfType<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                    if ((cols[i].isTrigger || cols[j].isTrigger) && cols[i].gameObject != cols[j].gameObject && cols[i].bounds.Intersects(cols[j].bounds))
                        now.Add((cols[i], cols[j]));
            foreach (var pair in now.Except(overlaps).ToList()) Touch(pair, "OnTriggerEnter");
            foreach (var pair in overlaps.Except(now).Where(p => cols.Contains(p.Item1) && cols.Contains(p.Item2)).ToList()) Touch(pair, "OnTriggerExit");
            overlaps.Clear();
            overlaps.UnionWith(now);
        }

        static void Touch((Collider a, Collider b) pair, string message)
        {
            foreach (MonoBehaviour m in pair.a.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(m, message, pair.b);
            foreach (MonoBehaviour m in pair.b.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(m, message, pair.a);
        }

        static void Remove(Object o)
        {
            GameObject go = o as GameObject;
            Component c = o as Component;
            if (o.destroyed) return;
            if (c != null)
            {
                bool live = c is Behaviour && ((Behaviour)c).isActiveAndEnabled;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                // Only OnDisable is sent, while Unity would also send OnDestroy.
                if (live) Disable((Behaviour)c);
                return;
            }
            if (go == null) { o.destroyed = true; return; }
            List<Behaviour> live2 = LiveBehaviours(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            Mark(go);
            foreach (Behaviour b in live2) Disable(b);
        }

        static void Mark(GameObject go)
        {
            foreach (Transform child in go.transform) Mark(child.gameObject);
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            objects.Remove(go);
        }

        /// <summary>Copies an object with its components and children; references inside the copy
        /// point into the copy, as Unity's Instantiate does.</summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            foreach (Object o in map.Values.OfType<Component>().ToList())
                for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.DeclaringType != typeof(Component) && f.DeclaringType != typeof(Transform))
                            f.SetValue(o, Remap(f.GetValue(o), map));
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            if (!original.activeSelf) copy.SetActive(false);
            copy.transform.parent = parent;
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                // Every field is copied, serialized or not, and reference objects other than Unity
                // objects, arrays and generic lists stay shared, while Unity's Instantiate copies
                // by serialization.
                Component clone = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
                Behaviour b = clone as Behaviour;
                // The copy's Awake and Start wait for the next Frame, while Unity runs Awake
                // during Instantiate.
                if (b != null) { b.awoken = false; b.started = false; }
                copy.Attach(clone);
                map[c] = clone;
            }
            foreach (Transform child in original.transform) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null)) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            System.Collections.IList list = value as System.Collections.IList;
            if (list != null && value.GetType().IsGenericType)
            {
                var copy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
