// Stand-in for the engine's player loop, and the host API that only the host part (example,
// tests) calls: scene builders, prefabs and resources, setting serialized fields, stepping
// frames, pointer, mouse button and keys, reset and seed. Messages go to MonoBehaviours by
// reflection; scenes load at the end of a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class World
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly List<GameObject> _roots = new List<GameObject>();
        static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> _resources = new Dictionary<string, Object>();
        static readonly List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> _pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        static string _pendingScene;
        static bool _holding;

        /// <summary>Every exception a message threw; the engine logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static float DeltaTime = 0.02f;
        public static int Frame { get; private set; }
        internal static bool MakingPrefab;
        internal static Scene ActiveScene = new Scene("");
        internal static Vector3 MousePosition;
        internal static bool MouseHeld, MouseDownThisFrame, MouseUpThisFrame;
        internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();

        // ---- host API ----

        public static void RegisterScene(string name, Action build) => _builders[name] = build;

        /// <summary>Loads a scene at once, as the engine does for the first scene.</summary>
        public static void LoadScene(string name)
        {
            SceneManager.LoadScene(name);
            LoadPendingScene();
        }

        /// <summary>Makes an object outside every scene: it gets no messages and only Instantiate brings it in.</summary>
        public static GameObject MakePrefab(Func<GameObject> make)
        {
            MakingPrefab = true;
            try
            {
                return make();
            }
            finally
            {
                MakingPrefab = false;
            }
        }

        public static void AddResource(string path, Object asset) => _resources[path] = asset;

        internal static Object LoadResource(string path) => _resources.TryGetValue(path, out var asset) ? asset : null;

        public static void Set(object target, string field, object value) => FindField(target.GetType(), field).SetValue(target, value);

        public static T Get<T>(object target, string field) => (T)FindField(target.GetType(), field).GetValue(target);

        static FieldInfo FindField(Type type, string field)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(field, Fields);
                if (f != null)
                {
                    return f;
                }
            }
            throw new MissingFieldException(type.Name, field);
        }

        public static void Seed(int seed) => Random.Seed(seed);

        /// <summary>Starts afresh with no saved data: Restart, then PlayerPrefs and reported achievements cleared.</summary>
        public static void Reset(Assembly game = null)
        {
            Restart(game);
            PlayerPrefs.DeleteAll();
            GooglePlayGames.PlayGamesPlatform.Instance.Reported.Clear();
        }

        /// <summary>
        /// As a new run of the program: destroys every object, clears resources, tweens, time and
        /// what the stand-ins recorded, reads PlayerPrefs back from their file, and re-runs the
        /// static initializers of the game's types (statics without one go back to default).
        /// </summary>
        public static void Restart(Assembly game = null)
        {
            foreach (var root in _roots.ToList())
            {
                DestroyNow(root);
            }
            _roots.Clear();
            _pendingStart.Clear();
            _coroutines.Clear();
            _pendingDestroy.Clear();
            _resources.Clear();
            _builders.Clear();
            _pendingScene = null;
            Exceptions.Clear();
            KeysDown.Clear();
            MouseHeld = MouseDownThisFrame = MouseUpThisFrame = false;
            MousePosition = Vector3.zero;
            ActiveScene = new Scene("");
            Time.time = 0;
            Frame = 0;
            Application.Reset();
            DG.Tweening.DOTween.KillAll();
            SceneManager.ClearListeners();
            PlayerPrefs.Reload();
            Debug.Lines.Clear();
            Cursor.visible = true;
            Social.Active = Social.Local;
            GameAnalyticsSDK.GameAnalytics.Events.Clear();
            GameAnalyticsSDK.GameAnalytics.Initialized = false;
            OneSignal.InitializedAppId = null;
            Kochava.Tracker.Events.Clear();
            NativeShare.Shares.Clear();
            PRISATORGameJUCall.AdsRequested.Clear();
            if (game == null)
            {
                return;
            }
            if (!_initialStatics.ContainsKey(game))
            {
                _initialStatics[game] = game.GetTypes().Where(t => !t.ContainsGenericParameters)
                    .SelectMany(t =>
                    {
                        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                        return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                    })
                    .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();
            }
            foreach (var (field, initial) in _initialStatics[game])
            {
                // A collection a static starts with is made anew, empty as it began.
                field.SetValue(null, initial is Array a ? Array.CreateInstance(a.GetType().GetElementType(), a.Length)
                    : initial is IEnumerable && !(initial is string) ? Activator.CreateInstance(initial.GetType()) : initial);
            }
        }

        static readonly Dictionary<Assembly, List<(FieldInfo, object)>> _initialStatics = new Dictionary<Assembly, List<(FieldInfo, object)>>();

        /// <summary>Moves the pointer onto a world point through the main camera.</summary>
        public static void PointAt(Vector3 world) => MousePosition = Camera.main != null ? Camera.main.WorldToScreenPoint(world) : world;

        public static void PressMouse()
        {
            MouseHeld = true;
            MouseDownThisFrame = true;
        }

        public static void ReleaseMouse()
        {
            MouseHeld = false;
            MouseUpThisFrame = true;
        }

        /// <summary>Presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) => KeysDown.Add(key);

        /// <summary>Points at the centre of the object's collider, then presses and releases the button over two frames.</summary>
        public static void Click(GameObject go)
        {
            var collider = go.GetComponent<Collider2D>();
            PointAt(collider != null ? (Vector3)collider.WorldCenter : go.transform.position);
            PressMouse();
            Step();
            ReleaseMouse();
            Step();
        }

        public static void Step(int frames = 1)
        {
            for (var i = 0; i < frames; i++)
            {
                RunFrame();
            }
        }

        public static void StepSeconds(float seconds) => Step(Math.Max(1, (int)Math.Ceiling(seconds / DeltaTime - 1e-4)));

        // ---- the frame ----

        static void RunFrame()
        {
            Frame++;
            // deltaTime is always DeltaTime and time grows by it each frame, whatever real time
            // passes, unlike Unity, where both follow the real frame length.
            Time.deltaTime = DeltaTime;
            Time.time += DeltaTime;

            // Only OnMouseDown and OnMouseOver reach scripts here; Unity also sends OnMouseUp,
            // OnMouseUpAsButton, OnMouseEnter, OnMouseExit and OnMouseDrag.
            var hit = Physics2D.PointerCollider();
            if (hit != null && MouseDownThisFrame)
            {
                SendToAll(hit.gameObject, "OnMouseDown");
            }
            if (hit != null && hit)
            {
                SendToAll(hit.gameObject, "OnMouseOver");
            }

            foreach (var mb in _pendingStart.ToList())
            {
                if (mb._destroyed || mb._started)
                {
                    _pendingStart.Remove(mb);
                }
                else if (mb.isActiveAndEnabled)
                {
                    mb._started = true;
                    _pendingStart.Remove(mb);
                    var result = Send(mb, "Start");
                    if (result is IEnumerator routine)
                    {
                        StartCoroutine(mb, routine);
                    }
                }
            }
            foreach (var mb in Running())
            {
                if (mb.isActiveAndEnabled)
                {
                    Send(mb, "Update");
                }
            }
            foreach (var co in _coroutines.ToList())
            {
                Resume(co);
            }
            DG.Tweening.DOTween.Update(DeltaTime);
            foreach (var mb in Running())
            {
                if (mb.isActiveAndEnabled)
                {
                    Send(mb, "LateUpdate");
                }
            }
            // Triggers are checked after LateUpdate, and no FixedUpdate is sent, whereas Unity
            // runs physics and its trigger messages before Update.
            Physics2D.CheckTriggers();

            foreach (var entry in _pendingDestroy.ToList())
            {
                if (entry.time <= Time.time + 1e-4f)
                {
                    _pendingDestroy.Remove(entry);
                    DestroyNow(entry.obj);
                }
            }
            MouseDownThisFrame = MouseUpThisFrame = false;
            KeysDown.Clear();
            LoadPendingScene();
        }

        static List<MonoBehaviour> Running() => AllComponents().OfType<MonoBehaviour>().Where(mb => mb._started).ToList();

        internal static IEnumerable<GameObject> Hierarchy()
        {
            foreach (var root in _roots.ToList())
            {
                foreach (var go in Walk(root))
                {
                    yield return go;
                }
            }
        }

        static IEnumerable<GameObject> Walk(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform._children.ToList())
            {
                foreach (var d in Walk(child.gameObject))
                {
                    yield return d;
                }
            }
        }

        internal static IEnumerable<Component> AllComponents() =>
            Hierarchy().SelectMany(g => g._components.ToList()).Where(c => !c._destroyed);

        // ---- roots and scenes ----

        internal static void AddRoot(GameObject go)
        {
            if (go._inWorld && !_roots.Contains(go))
            {
                _roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go) => _roots.Remove(go);

        internal static GameObject[] Roots() => _roots.Where(r => !r._dontDestroy && !r._destroyed).ToArray();

        internal static void RequestScene(string name) => _pendingScene = name;

        static void LoadPendingScene()
        {
            if (_pendingScene == null)
            {
                return;
            }
            var name = _pendingScene;
            _pendingScene = null;
            if (!_builders.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var root in _roots.Where(r => !r._dontDestroy).ToList())
            {
                DestroyNow(root);
            }
            var oldScene = ActiveScene;
            ActiveScene = new Scene(name);
            var before = _roots.ToList();
            _holding = true;
            try
            {
                build();
            }
            finally
            {
                _holding = false;
            }
            foreach (var root in _roots.Except(before).ToList())
            {
                Refresh(root);
            }
            SceneManager.RaiseActiveSceneChanged(oldScene, ActiveScene);
        }

        // ---- components and messages ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component._gameObject = go;
            ApplySerializerDefaults(component);
            go._components.Add(component);
            foreach (var required in type.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (var t in required.Types.Where(t => t != null && go.GetComponent(t) == null))
                {
                    AddComponent(go, t);
                }
            }
            Refresh(go, false);
            return component;
        }

        /// <summary>Gives each null field the serializer would fill an empty value, as a freshly loaded component has.</summary>
        static void ApplySerializerDefaults(object target)
        {
            for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Fields).Where(IsSerialized))
                {
                    if (f.GetValue(target) != null)
                    {
                        continue;
                    }
                    var ft = f.FieldType;
                    if (ft == typeof(string))
                    {
                        f.SetValue(target, "");
                    }
                    else if (ft.IsArray)
                    {
                        f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    }
                    else if ((ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) || typeof(UnityEventBase).IsAssignableFrom(ft)
                        || (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null))
                    {
                        f.SetValue(target, Activator.CreateInstance(ft));
                    }
                }
            }
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        /// <summary>Brings each MonoBehaviour on the object and its children in line with its active and enabled state.</summary>
        internal static void Refresh(GameObject go, bool children = true)
        {
            if (_holding || !go._inWorld || go._destroyed)
            {
                return;
            }
            foreach (var mb in go._components.OfType<MonoBehaviour>().ToList())
            {
                if (mb._destroyed)
                {
                    continue;
                }
                if (go.activeInHierarchy && !mb._awoken)
                {
                    mb._awoken = true;
                    Send(mb, "Awake");
                }
                var on = go.activeInHierarchy && mb.enabled && !mb._destroyed;
                if (on && !mb._enableSent)
                {
                    mb._enableSent = true;
                    if (!mb._started && !_pendingStart.Contains(mb))
                    {
                        _pendingStart.Add(mb);
                    }
                    Send(mb, "OnEnable");
                }
                else if (!on && mb._enableSent)
                {
                    mb._enableSent = false;
                    Send(mb, "OnDisable");
                }
                if (!go.activeInHierarchy)
                {
                    _coroutines.RemoveAll(c => c.Owner == mb);
                }
            }
            if (children)
            {
                foreach (var child in go.transform._children.ToList())
                {
                    Refresh(child.gameObject);
                }
            }
        }

        static MethodInfo FindMessage(Type type, string message)
        {
            if (_messages.TryGetValue((type, message), out var method))
            {
                return method;
            }
            for (var t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
            {
                method = t.GetMethods(Fields).FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
            }
            return _messages[(type, message)] = method;
        }

        internal static object Send(MonoBehaviour mb, string message, object argument = null)
        {
            var method = FindMessage(mb.GetType(), message);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Exceptions.Add(e.InnerException);
                Debug.LogError(e.InnerException.GetType().Name + " in " + mb.GetType().Name + "." + message + ": " + e.InnerException.Message);
                return null;
            }
        }

        internal static void SendToAll(GameObject go, string message, object argument = null)
        {
            foreach (var mb in go._components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.isActiveAndEnabled || message == "OnMouseDown" || message == "OnMouseOver")
                {
                    Send(mb, message, argument);
                }
            }
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null)
            {
                return;
            }
            _pendingDestroy.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (var child in go.transform._children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (var c in go._components.ToList())
                {
                    DestroyNow(c);
                }
                go._destroyed = true;
                if (go.transform.parent != null)
                {
                    go.transform.parent._children.Remove(go.transform);
                }
                _roots.Remove(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform only marks it destroyed and leaves its object and other
                // components in place, unlike Unity, which refuses and logs an error.
                if (c is Transform)
                {
                    c._destroyed = true;
                    return;
                }
                if (c is MonoBehaviour mb)
                {
                    if (mb._enableSent)
                    {
                        mb._enableSent = false;
                        Send(mb, "OnDisable");
                    }
                    if (mb._awoken)
                    {
                        Send(mb, "OnDestroy");
                    }
                    _coroutines.RemoveAll(co => co.Owner == mb);
                }
                c._destroyed = true;
                c.gameObject._components.Remove(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, object routine)
        {
            foreach (var co in _coroutines.Where(c => c.Owner == owner && (routine == null || c == routine || c.Routine == routine)).ToList())
            {
                co.Done = true;
                _coroutines.Remove(co);
            }
        }

        static void Resume(Coroutine co)
        {
            if (co.Done || !_coroutines.Contains(co) || co.Frame == Frame)
            {
                return;
            }
            var waiting = co.Waiting;
            var ready = waiting switch
            {
                WaitForSeconds w => Time.time >= co.ResumeAt - 1e-4f,
                CustomYieldInstruction c => !c.keepWaiting,
                AsyncOperation a => a.isDone,
                Coroutine c => c.Done,
                _ => true,
            };
            if (ready)
            {
                Advance(co);
            }
        }

        static void Advance(Coroutine co)
        {
            while (co.Stack.Count > 0)
            {
                bool more;
                try
                {
                    more = co.Stack.Peek().MoveNext();
                }
                catch (Exception e)
                {
                    Exceptions.Add(e);
                    Debug.LogError(e.GetType().Name + " in coroutine of " + co.Owner.GetType().Name + ": " + e.Message);
                    more = false;
                    co.Stack.Clear();
                    break;
                }
                if (co.Done)
                {
                    return;
                }
                if (!more)
                {
                    co.Stack.Pop();
                    continue;
                }
                var current = co.Stack.Peek().Current;
                if (current is IEnumerator nested)
                {
                    co.Stack.Push(nested);
                    continue;
                }
                co.Waiting = current;
                co.Frame = Frame;
                if (current is WaitForSeconds w)
                {
                    co.ResumeAt = Time.time + w.Seconds;
                }
                return;
            }
            co.Done = true;
            _coroutines.Remove(co);
        }

        // ---- instantiate ----

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            var sourceGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var wasHolding = _holding;
            _holding = true;
            GameObject copy;
            try
            {
                copy = CopyTree(sourceGo, map);
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, (Component)pair.Value, map);
                    }
                }
                copy.name = sourceGo.name + "(Clone)";
                if (parent != null)
                {
                    copy.transform.SetParent(parent, false);
                }
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                    copy.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                _holding = wasHolding;
            }
            Refresh(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer };
            copy._activeSelf = source._activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source._components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc._gameObject = copy;
                copy._components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform._children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var t = source.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour))
                {
                    continue;
                }
                foreach (var f in t.GetFields(Fields))
                {
                    if (!f.IsStatic && (IsSerialized(f) || t.Namespace?.StartsWith("UnityEngine") == true || t.Namespace == "TMPro"))
                    {
                        f.SetValue(target, Remap(f.GetValue(source), map));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (var i = 0; i < a.Length; i++)
                    {
                        array.SetValue(Remap(a.GetValue(i), map), i);
                    }
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        newList.Add(Remap(item, map));
                    }
                    return newList;
                case UnityEventBase e:
                    return e.Copy();
            }
            var type = value.GetType();
            if (type.IsSerializable && !type.IsPrimitive && !type.IsEnum && type != typeof(string) && type.Namespace != "UnityEngine")
            {
                var copy2 = Activator.CreateInstance(type);
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    f.SetValue(copy2, Remap(f.GetValue(value), map));
                }
                return copy2;
            }
            return value;
        }
    }
}
