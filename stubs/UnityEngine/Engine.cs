// Stand-in for the Unity 4 player loop: the scene registry, messages found by name, activation,
// Instantiate with reference remapping, deferred Destroy, Invoke timers, coroutines and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class InvokeTimer
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
        }

        internal static List<GameObject> s_objects = new List<GameObject>();
        internal static List<Behaviour> s_behaviours = new List<Behaviour>();
        internal static List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static List<InvokeTimer> s_invokes = new List<InvokeTimer>();
        internal static Queue<Behaviour> s_startQueue = new Queue<Behaviour>();
        internal static List<Object> s_toDestroy = new List<Object>();
        internal static int s_suspend;

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

        internal static void Clear()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components)
                    c.m_destroyed = true;
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_startQueue.Clear();
            s_toDestroy.Clear();
            s_suspend = 0;
        }

        #region Registry and activation

        static bool IsLive(GameObject go) { return s_suspend == 0 && !go.m_isAsset && !go.m_destroyed; }

        internal static void Register(GameObject go) { s_objects.Add(go); }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_gameObject = go;
            go.m_components.Add(c);
            if (c is Behaviour b)
                s_behaviours.Add(b);
        }

        internal static void OnComponentAdded(Component c)
        {
            if (c is Behaviour b && IsLive(c.gameObject) && c.gameObject.activeInHierarchy)
                Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Call(b, "Awake");
            }
            if (b.m_enabled && !b.m_enableCalled && !b.m_destroyed && b.gameObject.activeInHierarchy)
            {
                b.m_enableCalled = true;
                if (!b.m_started && !b.m_queued)
                {
                    b.m_queued = true;
                    s_startQueue.Enqueue(b);
                }
                Call(b, "OnEnable");
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (b.m_destroyed || !b.m_awoken || !IsLive(b.gameObject) || !b.gameObject.activeInHierarchy)
                return;
            if (b.m_enabled)
                Wake(b);
            else if (b.m_enableCalled)
            {
                b.m_enableCalled = false;
                Call(b, "OnDisable");
            }
        }

        static void Hierarchy(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.m_children)
                Hierarchy(child.gameObject, list);
        }

        internal static void Activate(GameObject root)
        {
            if (!IsLive(root))
                return;
            List<GameObject> list = new List<GameObject>();
            Hierarchy(root, list);
            foreach (GameObject go in list)
                if (go.activeInHierarchy && !go.m_destroyed)
                    foreach (Component c in go.m_components.ToArray())
                        if (c is Behaviour b && !b.m_destroyed)
                            Wake(b);
        }

        internal static void Deactivate(GameObject root)
        {
            if (!IsLive(root))
                return;
            List<GameObject> list = new List<GameObject>();
            Hierarchy(root, list);
            foreach (GameObject go in list)
                foreach (Component c in go.m_components.ToArray())
                    if (c is Behaviour b)
                    {
                        if (b is MonoBehaviour mb)
                            s_coroutines.RemoveAll(co => co.m_owner == mb);
                        if (b.m_enableCalled)
                        {
                            b.m_enableCalled = false;
                            Call(b, "OnDisable");
                        }
                    }
        }

        internal static void AwakeScene()
        {
            foreach (Behaviour b in s_behaviours.ToArray())
                InitSerialized(b);
            foreach (Behaviour b in s_behaviours.ToArray())
                if (!b.m_destroyed && IsLive(b.gameObject) && b.gameObject.activeInHierarchy)
                    Wake(b);
        }

        /// <summary>
        /// As Unity's serializer does, gives a loaded script empty strings, arrays and lists in place
        /// of null ones.
        /// </summary>
        static void InitSerialized(Component c)
        {
            if (!(c is MonoBehaviour))
                return;
            for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (!Serialized(f) || f.GetValue(c) != null)
                        continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string))
                        f.SetValue(c, "");
                    else if (ft.IsArray)
                        f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType)
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute))
                && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType);
        }

        internal static void MarkAsset(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            Hierarchy(go, list);
            foreach (GameObject g in list)
            {
                g.m_isAsset = true;
                s_objects.Remove(g);
                foreach (Component c in g.m_components)
                    if (c is Behaviour b)
                        s_behaviours.Remove(b);
            }
        }

        #endregion

        #region Messages

        static MethodInfo FindMethod(Type type, string name, Type argType)
        {
            string key = type.FullName + ":" + name + ":" + (argType == null ? "-" : argType.FullName);
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                MethodInfo noArg = null;
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0)
                        noArg = noArg ?? m;
                    else if (ps.Length == 1 && argType != null && ps[0].ParameterType.IsAssignableFrom(argType))
                        found = m;
                    else if (ps.Length == 1 && argType == typeof(void) && !ps[0].ParameterType.IsValueType)
                        found = m;
                }
                found = found ?? noArg;
            }
            s_methods[key] = found;
            return found;
        }

        internal static bool Call(Component target, string method, object arg = null, bool hasArg = false)
        {
            if (!(target is MonoBehaviour))
                return false;
            MethodInfo m = FindMethod(target.GetType(), method, hasArg ? (arg == null ? typeof(void) : arg.GetType()) : null);
            if (m == null)
                return false;
            Run(target, m, hasArg ? arg : null);
            return true;
        }

        internal static object Invoke(Component target, string method, object arg, bool hasArg)
        {
            MethodInfo m = FindMethod(target.GetType(), method, hasArg ? (arg == null ? typeof(void) : arg.GetType()) : null);
            return m == null ? null : Run(target, m, arg);
        }

        static object Run(Component target, MethodInfo m, object arg)
        {
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg });
                if (m.Name == "Start" && result is IEnumerator routine)
                    StartCoroutine((MonoBehaviour)target, routine, null);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Host.Exception(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Broadcast(string method, object arg = null, bool hasArg = false)
        {
            foreach (Behaviour b in s_behaviours.ToArray())
                if (!b.m_destroyed && b.m_awoken && IsLive(b.gameObject) && b.gameObject.activeInHierarchy)
                    Call(b, method, arg, hasArg);
        }

        #endregion

        #region Instantiate and Destroy

        internal static Object Instantiate(Object original)
        {
            GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            s_suspend++;
            GameObject copy;
            try
            {
                copy = CloneHierarchy(source, null, map, pairs);
                copy.name = source.name + "(Clone)";
                Func<object, object> remap = o => o != null && map.TryGetValue(o, out object m) ? m : o;
                foreach ((Component from, Component to) in pairs)
                {
                    to.CopyFrom(from, remap);
                    InitSerialized(to);
                    if (from is Behaviour fb)
                        ((Behaviour)to).m_enabled = fb.m_enabled;
                }
            }
            finally
            {
                s_suspend--;
            }
            if (copy.activeInHierarchy)
                Activate(copy);
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(source.name);
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.m_activeSelf = source.m_activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyFrom(source.transform, null);
            if (parent != null)
            {
                copy.transform.m_parent = parent;
                parent.m_children.Add(copy.transform);
            }
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed)
                    continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(copy, cc);
                map[c] = cc;
                pairs.Add((c, cc));
            }
            foreach (Transform child in source.transform.m_children)
                CloneHierarchy(child.gameObject, copy.transform, map, pairs);
            return copy;
        }

        /// <summary>
        /// Only primitives, enums, strings, Object references, structs, and arrays or Lists of
        /// these count here. A field typed as a class marked [Serializable] is skipped. So
        /// Instantiate leaves such a field at the clone's initializer value, and a null one stays
        /// null after loading. Unity instead serializes such a class by value and fills in a new
        /// instance.
        /// </summary>
        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            // Jagged arrays and Lists of Lists pass this check through the recursion, though Unity
            // does not serialize them.
            if (t.IsArray)
                return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(t.GetGenericArguments()[0]);
            return t.IsValueType;
        }

        internal static object CopyValue(object value, Func<object, object> remap)
        {
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(remap(array.GetValue(i)), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(remap(item));
                return copy;
            }
            return remap(value);
        }

        internal static void CopyFields(Component source, Component target, Func<object, object> remap)
        {
            bool script = source is MonoBehaviour;
            for (Type t = source.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                    if (script ? Serialized(f) : !(f.IsInitOnly || f.IsLiteral))
                        f.SetValue(target, CopyValue(f.GetValue(source), remap));
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null || s_toDestroy.Contains(obj))
                return;
            s_toDestroy.Add(obj);
        }

        internal static void ProcessDestroys()
        {
            while (s_toDestroy.Count > 0)
            {
                Object[] list = s_toDestroy.ToArray();
                s_toDestroy.Clear();
                foreach (Object obj in list)
                    DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
                return;
            // Passing a Transform skips both branches below, so it is only marked destroyed and
            // its GameObject and components stay in place. Unity instead refuses to destroy a
            // Transform and logs an error.
            if (obj is GameObject go)
            {
                List<GameObject> list = new List<GameObject>();
                Hierarchy(go, list);
                if (go.activeInHierarchy)
                    Deactivate(go);
                foreach (GameObject g in list)
                    foreach (Component c in g.m_components.ToArray())
                        DestroyComponent(c);
                if (go.transform.m_parent != null)
                    go.transform.m_parent.m_children.Remove(go.transform);
                foreach (GameObject g in list)
                {
                    g.m_destroyed = true;
                    s_objects.Remove(g);
                }
            }
            else if (obj is Component c && !(obj is Transform))
            {
                if (c is Behaviour b && b.m_enableCalled)
                {
                    b.m_enableCalled = false;
                    Call(b, "OnDisable");
                }
                DestroyComponent(c);
                c.gameObject.m_components.Remove(c);
            }
            else
                obj.m_destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.m_awoken && !c.m_destroyed)
                    Call(b, "OnDestroy");
                s_behaviours.Remove(b);
                if (b is MonoBehaviour mb)
                {
                    s_coroutines.RemoveAll(co => co.m_owner == mb);
                    s_invokes.RemoveAll(i => i.owner == mb);
                }
            }
            c.m_destroyed = true;
        }

        #endregion

        #region Invoke and coroutines

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_invokes.Add(new InvokeTimer { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_invokes.Exists(i => i.owner == owner && i.method == method);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine co = new Coroutine { m_owner = owner, m_name = name };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in s_coroutines.FindAll(c => c.m_owner == owner && c.m_name == name))
            {
                co.m_done = true;
                s_coroutines.Remove(co);
            }
        }

        static void Step(Coroutine co)
        {
            co.m_wait = null;
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool next;
                try
                {
                    next = top.MoveNext();
                }
                catch (Exception e)
                {
                    Host.Exception(e);
                    next = false;
                    co.m_stack.Clear();
                    co.m_stack.Push(top);
                }
                if (!next)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0)
                    {
                        co.m_done = true;
                        s_coroutines.Remove(co);
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                co.m_wait = y;
                co.m_yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w)
                    co.m_resumeTime = Time.time + w.m_seconds;
                return;
            }
        }

        static void ResumeCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
                if (!co.m_done && !co.m_owner.m_destroyed && ready(co))
                    Step(co);
        }

        static bool ReadyInUpdate(Coroutine co)
        {
            object w = co.m_wait;
            if (w is WaitForSeconds)
                return Time.time >= co.m_resumeTime;
            if (w is Coroutine other)
                return other.m_done;
            if (w is WaitForFixedUpdate || w is WaitForEndOfFrame)
                return false;
            if (w is WWW www)
                return www.isDone;
            return co.m_yieldFrame < Time.frameCount;
        }

        static void RunInvokes()
        {
            foreach (InvokeTimer i in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(i) || Time.time < i.time)
                    continue;
                if (i.repeat >= 0f)
                    i.time += i.repeat;
                else
                    s_invokes.Remove(i);
                if (!i.owner.m_destroyed && !Call(i.owner, i.method))
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        #endregion

        #region Frame loop

        static void RunStarts()
        {
            while (s_startQueue.Count > 0)
            {
                Behaviour b = s_startQueue.Dequeue();
                b.m_queued = false;
                if (b.m_destroyed || b.m_started || !b.m_enableCalled)
                    continue;
                b.m_started = true;
                Call(b, "Start");
            }
        }

        static void ForEachRunning(string method)
        {
            foreach (Behaviour b in s_behaviours.ToArray())
                if (b.m_started && b.m_enableCalled && !b.m_destroyed && b.m_enabled)
                    Call(b, method);
        }

        internal static void Frame(float dt)
        {
            Time.Advance(dt);
            RunStarts();
            Time.s_fixedAccumulator += Time.deltaTime;
            while (Time.s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                Time.s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.s_inFixedStep = true;
                Time.s_fixedTime += Time.fixedDeltaTime;
                ForEachRunning("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                ResumeCoroutines(co => co.m_wait is WaitForFixedUpdate);
                Time.s_inFixedStep = false;
                RunStarts();
            }
            ForEachRunning("Update");
            ResumeCoroutines(ReadyInUpdate);
            RunInvokes();
            foreach (Behaviour b in s_behaviours.ToArray())
                if (b is Animation a && a.m_enableCalled && a.m_enabled)
                    a.Advance(Time.deltaTime);
            ForEachRunning("LateUpdate");
            // Unity resumes WaitForEndOfFrame after rendering and OnGUI. This loop renders
            // nothing, so these coroutines resume right after LateUpdate, ahead of the frame's
            // pending Destroy calls.
            ResumeCoroutines(co => co.m_wait is WaitForEndOfFrame);
            ProcessDestroys();
            Input.EndFrame();
        }

        #endregion
    }
}
