// Engine stand-in: the host side of the engine. Not part of the engine's own API: the start program
// and the tests use it to reset the world and advance time; the other stand-ins use it to reach the
// player loop (life-cycle messages, coroutines, Invoke, destruction, scene changes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static string dataFolder;

        /// <summary>Exceptions that scripts threw inside the loop; the engine logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Steps of other engine modules, run once a frame after the scripts' Update.</summary>
        internal static event Action FrameUpdate;

        /// <summary>Steps of other engine modules (physics), run after the scripts' FixedUpdate.</summary>
        internal static event Action FixedStep;

        /// <summary>Run last in each frame (per-frame input states are cleared here).</summary>
        internal static event Action EndOfFrame;

        /// <summary>Run by Reset, so that other engine modules empty their own state.</summary>
        internal static event Action Cleared;

        class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float at, rate;
        }

        /// <summary>The device Application.platform reports; the game targets phones.</summary>
        public static RuntimePlatform Platform = RuntimePlatform.Android;

        /// <summary>What the game asked of the device: URLs opened, and whether it asked to quit.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;

        /// <summary>The folder that holds PlayerPrefs and the data path; the working folder by default.</summary>
        public static string DataFolder
        {
            get
            {
                if (dataFolder == null) dataFolder = Path.Combine(Directory.GetCurrentDirectory(), "GameData");
                Directory.CreateDirectory(dataFolder);
                return dataFolder;
            }
            set { dataFolder = value; PlayerPrefs.Unload(); }
        }

        /// <summary>Empties the world and the clocks and opens the named first scene.</summary>
        public static void Reset(string firstScene = "Startup")
        {
            foreach (GameObject go in objects.ToList()) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            Exceptions.Clear();
            OpenedUrls.Clear();
            QuitRequested = false;
            Resources.Clear();
            Time.Reset();
            SceneManager.Reset(firstScene);
            if (Cleared != null) Cleared();
        }

        /// <summary>Runs one frame of the player loop, dt seconds of unscaled time long.</summary>
        public static void Step(float dt)
        {
            // What the host (or an Awake it caused) destroyed between frames is gone before the
            // next frame, as at the end of the frame it was asked in: such a script never starts.
            ProcessDestroy();
            // Unity caps Time.deltaTime at Time.maximumDeltaTime. This stub takes dt whole, so one
            // long step gives a delta as long as dt.
            Time.unscaledDelta = dt;
            Time.unscaled += dt;
            Time.delta = dt * Time.timeScale;
            Time.scaledTime += Time.delta;
            Time.frames++;

            SceneManager.ActivatePending();

            // As in the engine, a script's Start runs before its first FixedUpdate and physics step.
            foreach (MonoBehaviour mb in Active())
                if (!mb.startCalled) CallStart(mb);
            // Nothing here limits how many fixed steps one frame catches up, unlike Unity, where
            // Time.maximumDeltaTime bounds them. For example, Step(1f) with fixedDeltaTime 0.02
            // runs FixedUpdate, the physics step and WaitForFixedUpdate resumes 50 times in that
            // one frame.
            while (Time.fixedClock + Time.fixedDeltaTime <= Time.scaledTime + 1E-6f && Time.fixedDeltaTime > 0f)
            {
                Time.fixedClock += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    foreach (MonoBehaviour mb in Active()) Send(mb, "FixedUpdate");
                    if (FixedStep != null) FixedStep();
                    ResumeCoroutines(typeof(WaitForFixedUpdate));
                }
                finally { Time.inFixedStep = false; }
            }

            foreach (MonoBehaviour mb in Active())
                if (!mb.startCalled) CallStart(mb);
            foreach (MonoBehaviour mb in Active()) Send(mb, "Update");
            RunInvokes();
            ResumeCoroutines(null);
            SceneManager.UpdateOperations();
            if (FrameUpdate != null) FrameUpdate();
            foreach (MonoBehaviour mb in Active()) Send(mb, "LateUpdate");
            ResumeCoroutines(typeof(WaitForEndOfFrame));
            ProcessDestroy();
            if (EndOfFrame != null) EndOfFrame();
        }

        /// <summary>Runs frames of dt seconds until the given game time has passed.</summary>
        public static void Advance(float seconds, float dt = 0.02f)
        {
            int n = (int)Math.Round(seconds / dt);
            for (int i = 0; i < n; i++) Step(dt);
        }

        /// <summary>Runs frames until the condition holds; false when maxSeconds pass first.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds, float dt = 0.02f)
        {
            float end = Time.unscaled + maxSeconds;
            while (!condition())
            {
                if (Time.unscaled >= end) return false;
                Step(dt);
            }
            return true;
        }

        /// <summary>Makes the asset that Resources.Load answers for the path.</summary>
        public static void RegisterResource(string path, Object asset) { Resources.Register(path, asset); }

        /// <summary>A prefab: an object that is in no scene. It gets no messages and is not found by
        /// Find; Instantiate makes live copies of it.</summary>
        public static GameObject CreatePrefab(string name) { return new GameObject(name, true); }

        // ---- registry -------------------------------------------------------------------------

        internal static void Register(GameObject go)
        {
            go.sceneName = SceneManager.activeSceneName;
            objects.Add(go);
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in objects.ToList())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToList())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static List<GameObject> AllObjects { get { return objects; } }

        static List<MonoBehaviour> Active()
        {
            return behaviours.Where(b => b.isActiveAndEnabled && b.awakeCalled).ToList();
        }

        // ---- life cycle -----------------------------------------------------------------------

        internal static Component CreateComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            if (type.Assembly != engineAssembly) FillSerialized(c, 0);
            c.gameObjectRef = go;
            go.components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) behaviours.Add(mb);
            return c;
        }

        /// <summary>Puts a transform of another kind (RectTransform) in place of the object's own.</summary>
        internal static Transform ReplaceTransform(GameObject go, Type type)
        {
            Transform old = go.transform;
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t.gameObjectRef = go;
            go.components[go.components.IndexOf(old)] = t;
            t.parentRef = old.parentRef;
            if (old.parentRef != null) old.parentRef.children[old.parentRef.children.IndexOf(old)] = t;
            t.children.AddRange(old.children);
            foreach (Transform c in t.children) c.parentRef = t;
            t.localPositionValue = old.localPositionValue;
            t.localRotationValue = old.localRotationValue;
            t.localScaleValue = old.localScaleValue;
            old.destroyed = true;
            return t;
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awakeCalled)
            {
                mb.awakeCalled = true;
                Send(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.enableCalled && mb.gameObject.activeInHierarchy && !mb.destroyed)
            {
                mb.enableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.enableCalled) return;
            mb.enableCalled = false;
            Send(mb, "OnDisable");
        }

        static void CallStart(MonoBehaviour mb)
        {
            mb.startCalled = true;
            object r = CallMethod(mb, "Start", null, false);
            IEnumerator e = r as IEnumerator;
            if (e != null) StartCoroutine(mb, e, null);
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool nowActive)
        {
            foreach (GameObject g in Subtree(go))
            {
                if (!g.activeSelfFlag && g != go) continue;
                foreach (Component c in g.components.ToList())
                {
                    if (!nowActive && c is Behaviour) ((Behaviour)c).Disabled();
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null) continue;
                    if (nowActive && g.activeInHierarchy) Wake(mb);
                    if (!nowActive)
                    {
                        Sleep(mb);
                        StopCoroutines(mb, x => true);
                    }
                }
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (!b.enabledFlag) b.Disabled();
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !b.gameObject.activeInHierarchy) return;
            if (b.enabledFlag) Wake(mb);
            else Sleep(mb);
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform t in go.transform.children.ToList())
                foreach (GameObject g in Subtree(t.gameObject)) yield return g;
        }

        // ---- messages -------------------------------------------------------------------------

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            MethodInfo m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
            methodCache[key] = m;
            return m;
        }

        internal static void Send(MonoBehaviour mb, string message) { CallMethod(mb, message, null, false); }

        /// <summary>Sends a message, with its argument, to every script on the object that has the
        /// method (as the engine does for collisions, triggers and SendMessage).</summary>
        internal static bool Send(GameObject go, string message, object arg)
        {
            bool received = false;
            foreach (Component c in go.components.ToList())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if (FindMethod(mb.GetType(), message, 1) == null && FindMethod(mb.GetType(), message, 0) == null) continue;
                received = true;
                CallMethod(mb, message, arg, arg != null);
            }
            return received;
        }

        /// <summary>Calls a method by name, with or without the one argument; logs what it throws.</summary>
        internal static object CallMethod(object target, string name, object arg, bool withArg)
        {
            MethodInfo m = null;
            if (withArg || arg != null) m = FindMethod(target.GetType(), name, 1);
            object[] args = m != null ? new[] { arg } : null;
            if (m == null) m = FindMethod(target.GetType(), name, 0);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // ---- coroutines -----------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                // Unity reports this message as an error. This stub writes it with Debug.Log, and
                // LogError here prints the same way anyway.
                Debug.Log("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.ToList())
                if (c.owner == (object)owner && which(c)) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            c.stack.Clear();
            coroutines.Remove(c);
        }

        /// <summary>Moves the coroutine on until it yields something to wait for.</summary>
        static void Advance(Coroutine c)
        {
            c.waitingOn = null;
            while (!c.done)
            {
                if (c.owner.destroyed) { Finish(c); return; }
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Report(e);
                    Finish(c);
                    return;
                }
                // The step itself stopped it (its object was deactivated or destroyed).
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null) { c.stack.Push(nested); continue; }
                c.waitingOn = y;
                c.readyFrame = Time.frames + 1;
                WaitForSeconds w = y as WaitForSeconds;
                if (w != null) c.resumeAt = Time.scaledTime + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine c, Type phase)
        {
            object w = c.waitingOn;
            if (phase != null) return w != null && w.GetType() == phase;
            if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) return false;
            if (w is WaitForSeconds) return Time.scaledTime >= c.resumeAt - 1E-5f;
            Coroutine child = w as Coroutine;
            if (child != null) return child.done;
            AsyncOperation op = w as AsyncOperation;
            if (op != null) return op.isDone;
            return Time.frames >= c.readyFrame;
        }

        static void ResumeCoroutines(Type phase)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed) { Finish(c); continue; }
                if (Ready(c, phase)) Advance(c);
            }
        }

        // ---- Invoke ---------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { target = mb, method = method, at = Time.scaledTime + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.target == (object)mb && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return invokes.Any(i => i.target == (object)mb && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToList())
            {
                if (!invokes.Contains(i)) continue;
                if (i.target.destroyed) { invokes.Remove(i); continue; }
                if (Time.scaledTime + 1E-5f < i.at) continue;
                if (i.rate > 0f) i.at += i.rate;
                else invokes.Remove(i);
                CallMethod(i.target, i.method, null, false);
            }
        }

        // ---- destruction ----------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.scaledTime + t));
        }

        static void ProcessDestroy()
        {
            foreach (var p in pendingDestroy.ToList())
            {
                if (Time.scaledTime + 1E-5f < p.Value) continue;
                pendingDestroy.Remove(p);
                DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyComponent(c);
                if (go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
                return;
            }
            Component comp = obj as Component;
            if (comp is Transform) { DestroyNow(comp.gameObject); return; }
            if (comp != null) { DestroyComponent(comp); return; }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Sleep(mb);
                if (mb.awakeCalled) Send(mb, "OnDestroy");
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObjectRef.components.Remove(c);
        }

        /// <summary>Destroys the objects of the scene being left; those kept on load stay.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && go.transform.parentRef == null && !go.keptOnLoad) DestroyNow(go);
        }

        // ---- Instantiate ----------------------------------------------------------------------

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcComp != null) srcGo = srcComp.gameObject;
            if (srcGo == null)
            {
                // For an object that is not a GameObject or component, this stub makes a shallow
                // MemberwiseClone, so arrays, lists and class fields in the copy are the same
                // instances as in the original. Unity's Instantiate copies such an asset through
                // serialization, which gives the copy its own lists.
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.instanceId = Object.NextId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            var cloned = map.Values.OfType<Component>().ToList();
            foreach (var pair in map)
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            clone.transform.localPositionValue = srcGo.transform.localPositionValue;
            clone.transform.localRotationValue = srcGo.transform.localRotationValue;
            clone.transform.localScaleValue = srcGo.transform.localScaleValue;
            if (parent != null)
            {
                clone.transform.parentRef = parent;
                parent.children.Add(clone.transform);
                if (worldStays)
                {
                    clone.transform.position = srcGo.transform.position;
                    clone.transform.rotation = srcGo.transform.rotation;
                }
            }
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            foreach (GameObject g in Subtree(clone).ToList())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToList())
                        if (c is MonoBehaviour) Wake((MonoBehaviour)c);
            return srcComp != null ? map[srcComp] : clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            if (src.transform.GetType() != typeof(Transform)) go.AddComponent(src.transform.GetType());
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = CreateComponent(go, c.GetType());
                Behaviour b = n as Behaviour;
                if (b != null) b.enabledFlag = ((Behaviour)c).enabledFlag;
                map[c] = n;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cg = CloneTree(child.gameObject, map);
                cg.transform.parentRef = go.transform;
                go.transform.children.Add(cg.transform);
                cg.transform.localPositionValue = child.localPositionValue;
                cg.transform.localRotationValue = child.localRotationValue;
                cg.transform.localScaleValue = child.localScaleValue;
            }
            return go;
        }

        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        /// <summary>As the engine's serializer does for a script in a scene: serialized fields of
        /// strings, arrays, lists and serializable classes are never null.</summary>
        static void FillSerialized(object target, int depth)
        {
            if (depth > 7) return;
            for (Type t = target.GetType(); t != null && t.Assembly != engineAssembly && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.GetValue(target) != null) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (!ft.IsValueType && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && !ft.IsAbstract
                        && (ft.Attributes & TypeAttributes.Serializable) != 0 && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object v = Activator.CreateInstance(ft);
                        f.SetValue(target, v);
                        if (ft.Assembly != engineAssembly) FillSerialized(v, depth + 1);
                    }
                }
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(Transform)) break;
                bool engine = t.Assembly == engineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!engine && !Serializable(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface) return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() != typeof(List<>)) return false;
            return true;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (o != null)
            {
                Object m;
                return map.TryGetValue(o, out m) ? m : o;
            }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            Array a = v as Array;
            if (a != null)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) n.Add(CopyValue(e, map));
                return n;
            }
            if ((t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly && !(v is Delegate))
            {
                object n = Activator.CreateInstance(t, true);
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly) f.SetValue(n, CopyValue(f.GetValue(v), map));
                return n;
            }
            return v;
        }
    }
}
