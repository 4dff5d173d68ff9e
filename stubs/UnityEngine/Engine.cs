// Stand-in for the Unity engine, not the engine: the frame loop, messages, Instantiate and Destroy,
// time, input, cursor and logging, as src/ and example/ need them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the engine does between the scripts: runs frames and clears the world. Not part of Unity.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Every object in the world, shown or hidden; prefabs and destroyed objects left out.
        /// </summary>
        public static IEnumerable<GameObject> World { get { return objects.Where(o => o.InWorld); } }

        /// <summary>
        /// A new root object kept outside the world, as a prefab.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { inWorld = false };
        }

        /// <summary>
        /// Runs one frame: input, Start where due, FixedUpdate, physics, Update, agents, destroys.
        /// </summary>
        public static void Frame(float seconds)
        {
            Time.frameTime = seconds;
            Input.NextFrame();
            foreach (var script in Running())
                if (!script.started)
                {
                    script.started = true;
                    Send(script, "Start");
                }
            // FixedUpdate is sent once a frame and physics steps once with Time.deltaTime. Unity
            // runs both at the fixed step of Time.fixedDeltaTime, zero or more times a frame.
            foreach (var script in Running())
                Send(script, "FixedUpdate");
            Physics.Step(Time.deltaTime, Active<Collider>(), Active<Rigidbody>());
            // No LateUpdate is sent in this stub, where Unity sends it after Update every frame.
            foreach (var script in Running())
                Send(script, "Update");
            foreach (var agent in Active<UnityEngine.AI.NavMeshAgent>().Where(a => a.enabled))
                agent.Walk(Time.deltaTime);
            while (toDestroy.Count > 0)
            {
                var obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                Remove(obj);
            }
        }

        /// <summary>
        /// Clears the world and the engine's statics, for a fresh scene.
        /// </summary>
        public static void Reset()
        {
            foreach (var obj in objects)
            {
                obj.destroyed = true;
                obj.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            components.Clear();
            toDestroy.Clear();
            Physics.overlaps.Clear();
            Time.timeScale = 1;
            Input.Clear();
            Cursor.texture = null;
            Cursor.lockState = CursorLockMode.None;
            UnityEngine.EventSystems.EventSystem.current = null;
        }

        static List<T> Active<T>() where T : Component
        {
            return components.OfType<T>().Where(c => !c.destroyed && c.gameObject.activeInHierarchy).ToList();
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return Active<MonoBehaviour>().Where(s => s.enabled && s.gameObject.activeInHierarchy && !s.destroyed);
        }

        internal static IEnumerable<Component> Hierarchy(GameObject root)
        {
            return root.components.Concat(root.transform.children.ToList().SelectMany(c => Hierarchy(c.gameObject)));
        }

        internal static void Attach(Component component, GameObject owner)
        {
            component.gameObject = owner;
            owner.components.Add(component);
            components.Add(component);
        }

        /// <summary>
        /// Sends Awake to the scripts below root that are now active for the first time.
        /// </summary>
        internal static void Wake(GameObject root)
        {
            foreach (var component in Hierarchy(root).ToList())
                if (!component.awoken && component.gameObject.activeInHierarchy)
                {
                    component.awoken = true;
                    Send(component, "Awake");
                }
        }

        /// <summary>
        /// Calls a script's message by name, whatever its access; an exception is logged and play goes on.
        /// </summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            if (!(target is MonoBehaviour))
                return;
            var type = target.GetType();
            string key = type.FullName + "." + message;
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(Members).FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            try
            {
                if (method != null)
                    method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        /// <summary>
        /// Gives each public or [SerializeField] List field left null an empty list, as the serializer does.
        /// </summary>
        internal static void Serialize(Component component)
        {
            for (var t = component.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (var field in t.GetFields(Members))
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && field.FieldType.IsGenericType
                        && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(component) == null)
                        field.SetValue(component, Activator.CreateInstance(field.FieldType));
        }

        internal static void Destroy(Object obj)
        {
            if (!toDestroy.Contains(obj))
                toDestroy.Add(obj);
        }

        static void Remove(Object obj)
        {
            if (obj.destroyed)
                return;
            var gameObject = obj as GameObject;
            var gone = gameObject != null ? Hierarchy(gameObject).ToList() : new List<Component> { (Component)obj };
            foreach (var script in gone.OfType<Behaviour>().Where(b => b.enabled && b.gameObject.activeInHierarchy).ToList())
                Send(script, "OnDisable");
            foreach (var component in gone.Where(c => c.awoken))
                Send(component, "OnDestroy");
            foreach (var component in gone)
            {
                component.destroyed = true;
                components.Remove(component);
            }
            if (gameObject == null)
            {
                ((Component)obj).gameObject.components.Remove((Component)obj);
                return;
            }
            foreach (var owner in gone.Select(c => c.gameObject).Distinct())
            {
                owner.destroyed = true;
                objects.Remove(owner);
            }
            gameObject.transform.parent = null;
        }

        /// <summary>
        /// Copies the hierarchy of original into the world, named with "(Clone)", and points every
        /// reference into the copied hierarchy at the copy.
        /// </summary>
        internal static T Copy<T>(T original) where T : Object
        {
            var component = original as Component;
            var root = component != null ? component.gameObject : (GameObject)(Object)original;
            var copies = new Dictionary<Object, Object>();
            var copy = Clone(root, null, copies);
            copy.name = root.name + "(Clone)";
            // Every instance field is copied, private and unserialized ones too, while Unity's
            // Instantiate carries over only serialized fields.
            foreach (var pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
                for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var field in t.GetFields(Members))
                        field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), copies));
            Wake(copy);
            return (T)copies[original];
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.parent = parent;
            if (!original.activeSelf)
                copy.SetActive(false);
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (var component in original.components.Skip(1))
            {
                var twin = (Component)Activator.CreateInstance(component.GetType(), true);
                Attach(twin, copy);
                copies[component] = twin;
            }
            foreach (var child in original.transform.children)
                Clone(child.gameObject, copy.transform, copies);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> copies)
        {
            Object copy;
            if (value is Object && copies.TryGetValue((Object)value, out copy))
                return copy;
            var list = value as IList;
            if (list == null || !value.GetType().IsGenericType)
                return value;
            var newList = (IList)Activator.CreateInstance(value.GetType());
            foreach (var item in list)
                newList.Add(Remap(item, copies));
            return newList;
        }
    }

    public static class Time
    {
        internal static float frameTime;

        public static float timeScale = 1;

        /// <summary>
        /// The frame's length times timeScale.
        /// </summary>
        public static float deltaTime { get { return frameTime * timeScale; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// LogError writes "Error: " and the message to standard output, where Unity writes to its
        /// console.
        /// </summary>
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        /// <summary>
        /// DrawRay here and Gizmos.DrawCube draw nothing, where Unity draws into the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) { generator = new System.Random(seed); }
        /// <summary>
        /// NextDouble can give 0 but never 1, while Unity's Random.value can give both ends.
        /// </summary>
        public static float value { get { return (float)generator.NextDouble(); } }
        public static int Range(int min, int maxExclusive) { return generator.Next(min, maxExclusive); }
    }

    public enum KeyCode { W, A, S, D, Q, LeftShift, UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0, Mouse1, Mouse2 }

    /// <summary>
    /// Keys, buttons and mouse as example/ gives them; a change takes effect at the next frame.
    /// </summary>
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static Vector3 pendingMove, mouseMove;
        static float pendingScroll, scroll;

        public static Vector3 mousePosition;

        public static void Hold(KeyCode key, bool down)
        {
            if (down)
                held.Add(key);
            else
                held.Remove(key);
        }

        public static void MoveMouse(float x, float y)
        {
            mousePosition += new Vector3(x, y, 0);
            pendingMove += new Vector3(x, y, 0);
        }

        public static void Scroll(float amount) { pendingScroll += amount; }

        internal static void NextFrame()
        {
            before = now;
            now = new HashSet<KeyCode>(held);
            mouseMove = pendingMove;
            scroll = pendingScroll;
            pendingMove = Vector3.zero;
            pendingScroll = 0;
        }

        internal static void Clear()
        {
            held.Clear();
            now.Clear();
            before.Clear();
            pendingMove = mouseMove = Vector3.zero;
            pendingScroll = scroll = 0;
            mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        }

        /// <summary>
        /// Any button name other than Fire1 reads the right mouse button, where Unity reads the
        /// keys set for that name in the Input Manager.
        /// </summary>
        static KeyCode Button(string name) { return name == "Fire1" ? KeyCode.Mouse0 : KeyCode.Mouse1; }

        public static bool GetKey(KeyCode key) { return now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
        public static bool GetButton(string name) { return GetKey(Button(name)); }
        public static bool GetButtonDown(string name) { return GetKeyDown(Button(name)); }
        public static bool GetButtonUp(string name) { return before.Contains(Button(name)) && !now.Contains(Button(name)); }

        public static float GetAxis(string name)
        {
            // "Mouse X" gives the frame's raw pixel movement and any other name the scroll amount.
            // Unity scales axes by the sensitivity set for each.
            return name == "Mouse X" ? mouseMove.x : scroll;
        }

        public static float GetAxisRaw(string name)
        {
            if (name == "Horizontal")
                return Pair(KeyCode.D, KeyCode.RightArrow) - Pair(KeyCode.A, KeyCode.LeftArrow);
            // Any axis name other than Horizontal reads the vertical keys.
            return Pair(KeyCode.W, KeyCode.UpArrow) - Pair(KeyCode.S, KeyCode.DownArrow);
        }

        static float Pair(KeyCode key, KeyCode arrow) { return GetKey(key) || GetKey(arrow) ? 1 : 0; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1280 × 720, where Unity reports the window's size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public enum CursorMode { Auto }

    public enum CursorLockMode { None, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;

        /// <summary>
        /// The texture set last. Not part of Unity.
        /// </summary>
        public static Texture2D texture { get; internal set; }

        /// <summary>
        /// The hotspot and the mode are ignored.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { Cursor.texture = texture; }
    }
}
