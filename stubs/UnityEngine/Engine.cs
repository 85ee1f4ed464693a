// Stand-in for the Unity engine: the player loop, scenes, messages and the host's controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// What Unity's player does around the scripts: it holds the scene's objects, sends the
    /// lifecycle messages, runs frames and coroutines, and takes the host's input.
    /// </summary>
    public static class EngineHost
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, double at)> toDestroy = new List<(Object, double)>();
        private static readonly List<(GameObject target, GameObject other)> triggers = new List<(GameObject, GameObject)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int pendingScene = -1;
        private static bool quitRequested;
        private static bool building;
        private static GameObject hovered;

        internal static Scene activeScene;

        /// <summary>
        /// False once the frame in which Application.Quit was called has ended.
        /// </summary>
        public static bool Running { get; private set; } = true;

        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed);

        /// <summary>
        /// Forgets every scene, object and setting, as a fresh start of the player.
        /// </summary>
        public static void Reset()
        {
            scenes.Clear();
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            triggers.Clear();
            pendingScene = -1;
            quitRequested = false;
            hovered = null;
            activeScene = default;
            Running = true;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Screen.Reset();
            Random.InitState(0);
            EventSystems.EventSystem.current = null;
            InputSystem.Gamepad.current = null;
        }

        /// <summary>
        /// Scenes are registered in build order; build creates the scene's objects.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            scenes.Add((name, build));
        }

        internal static int SceneIndex(string name)
        {
            return scenes.FindIndex(s => s.name == name);
        }

        internal static void RequestScene(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= scenes.Count)
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingScene = buildIndex;
        }

        /// <summary>
        /// Destroys the old scene's objects, builds the new one, then wakes its active objects.
        /// </summary>
        public static void LoadScene(int buildIndex)
        {
            pendingScene = -1;
            foreach (GameObject o in objects.ToList())
            {
                DestroyNow(o);
            }
            objects.Clear();
            triggers.Clear();
            hovered = null;
            activeScene = new Scene(scenes[buildIndex].name, buildIndex);
            building = true;
            try
            {
                scenes[buildIndex].build();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject o in objects.ToList())
            {
                Wake(o);
            }
        }

        /// <summary>
        /// Takes a built object out of the scene so that it serves only as a prefab.
        /// </summary>
        public static GameObject Prefab(GameObject prefab)
        {
            foreach (Transform t in Hierarchy(prefab.transform))
            {
                objects.Remove(t.gameObject);
            }
            return prefab;
        }

        /// <summary>
        /// One frame: a fixed step, FixedUpdate, Update, coroutines, end-of-frame work.
        /// </summary>
        public static void Frame()
        {
            RunStarts();
            Time.Step();
            if (Time.timeScale > 0f)
            {
                SendAll("FixedUpdate");
                MoveBodies();
                foreach (var (target, other) in triggers.ToList())
                {
                    SendTrigger(target, other, "Stay");
                }
            }
            MouseOver();
            // No LateUpdate pass follows, unlike Unity, which calls LateUpdate on each enabled
            // behaviour after Update.
            SendAll("Update");
            RunCoroutines(false);
            RunCoroutines(true);
            foreach (var entry in toDestroy.Where(d => d.at <= Time.time).ToList())
            {
                toDestroy.Remove(entry);
                DestroyNow(entry.obj);
            }
            Input.EndFrame();
            if (pendingScene >= 0)
            {
                LoadScene(pendingScene);
            }
            if (quitRequested && Running)
            {
                SendAll("OnApplicationQuit", started: false);
                PlayerPrefs.Save();
                Running = false;
            }
        }

        /// <summary>
        /// Runs frames at the fixed step for the given seconds of unscaled time.
        /// </summary>
        public static void Wait(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.fixedDeltaTime - 1e-4);
            for (int i = 0; i < frames && Running; i++)
            {
                Frame();
            }
        }

        public static void SetAxis(string axis, float value)
        {
            Input.axes[axis] = value;
        }

        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
        }

        public static void MoveMouse(Vector2 position)
        {
            Input.mousePositionDelta = (Vector3)position - Input.mousePosition;
            Input.mousePosition = position;
        }

        public static void Click()
        {
            Input.mouseDown = true;
        }

        /// <summary>
        /// Connects a gamepad, which the PlayerInputs then take as their scheme; with south, its
        /// south button is down for one frame.
        /// </summary>
        public static void ConnectGamepad(bool south)
        {
            InputSystem.Gamepad.current ??= new InputSystem.Gamepad();
            InputSystem.Gamepad.current.buttonSouth.wasPressedThisFrame = south;
            InputSystem.Gamepad.current.wasUpdatedThisFrame |= south;
        }

        /// <summary>
        /// Feeds an action to every PlayerInput of the scene that holds it; false when none does.
        /// </summary>
        public static bool FeedAction(string action, object value)
        {
            if (InputSystem.Gamepad.current != null)
            {
                InputSystem.Gamepad.current.wasUpdatedThisFrame = true;
            }
            bool found = false;
            foreach (InputSystem.PlayerInput input in FindComponents<InputSystem.PlayerInput>())
            {
                found |= input.Feed(action, value);
            }
            return found;
        }

        /// <summary>
        /// Other's collider enters target's trigger; OnTriggerStay2D follows each fixed step.
        /// </summary>
        public static void EnterTrigger(GameObject target, GameObject other)
        {
            // Trigger contacts come only from these calls and no collider overlap is ever
            // detected, unlike Unity, whose physics sends the enter and exit messages itself.
            triggers.Add((target, other));
            SendTrigger(target, other, "Enter");
        }

        public static void ExitTrigger(GameObject target, GameObject other)
        {
            triggers.Remove((target, other));
            SendTrigger(target, other, "Exit");
        }

        private static void SendTrigger(GameObject target, GameObject other, string phase)
        {
            if (target.GetComponent<Collider2D>() != null)
            {
                target.SendMessage("OnTrigger" + phase + "2D", other.GetComponent<Collider2D>());
                other.SendMessage("OnTrigger" + phase + "2D", target.GetComponent<Collider2D>());
            }
            else if (phase != "Stay")
            {
                // 3D objects get OnTriggerEnter and OnTriggerExit but never OnTriggerStay here,
                // whereas Unity sends OnTriggerStay on each physics step to 3D triggers as well.
                target.SendMessage("OnTrigger" + phase, other.GetComponent<Collider>());
                other.SendMessage("OnTrigger" + phase, target.GetComponent<Collider>());
            }
        }

        /// <summary>
        /// The quit takes effect at the end of the frame: OnApplicationQuit, then PlayerPrefs are
        /// written.
        /// </summary>
        internal static void Quit()
        {
            quitRequested = true;
        }

        internal static void Register(GameObject o)
        {
            objects.Add(o);
        }

        internal static IEnumerable<T> FindComponents<T>()
        {
            return objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        internal static IEnumerable<Transform> Hierarchy(Transform root)
        {
            yield return root;
            foreach (Transform child in root.children.ToList())
            {
                foreach (Transform t in Hierarchy(child))
                {
                    yield return t;
                }
            }
        }

        internal static void WakeIfRunning(GameObject o)
        {
            if (!building && objects.Contains(o))
            {
                Wake(o);
            }
        }

        /// <summary>
        /// Wake sends only Awake, whereas Unity calls OnEnable on each enabled behaviour right
        /// after its Awake.
        /// </summary>
        private static void Wake(GameObject root)
        {
            foreach (Transform t in Hierarchy(root.transform).Where(t => t.gameObject.activeInHierarchy))
            {
                foreach (Component c in t.gameObject.components.ToList().Where(c => !c.awoken))
                {
                    c.awoken = true;
                    Invoke(c, "Awake", null);
                }
            }
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour b in InOrder(FindComponents<MonoBehaviour>()).Where(b => !b.started && b.enabled && b.awoken))
            {
                b.started = true;
                Invoke(b, "Start", null);
            }
        }

        private static void SendAll(string message, bool started = true)
        {
            foreach (MonoBehaviour b in InOrder(FindComponents<MonoBehaviour>()).Where(b => !b.destroyed && b.gameObject.activeInHierarchy && (!started || (b.enabled && b.started))))
            {
                Invoke(b, message, null);
            }
        }

        /// <summary>
        /// By each class's DefaultExecutionOrder, and in scene order within one order.
        /// </summary>
        private static IEnumerable<MonoBehaviour> InOrder(IEnumerable<MonoBehaviour> behaviours)
        {
            return behaviours.OrderBy(b => b.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0);
        }

        internal static void Send(GameObject target, string message, object value)
        {
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
            {
                Invoke(b, message, value);
            }
        }

        /// <summary>
        /// Calls a message method found on the component's class or a base class, with the value
        /// when it takes one; an exception is logged as Unity logs it.
        /// </summary>
        private static void Invoke(Component target, string message, object value)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(Members).FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                }
                methods[(type, message)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>
        /// Unity's serializer never leaves a serialized event, list, array, string or plain
        /// serializable class null.
        /// </summary>
        internal static void InitSerializedFields(object target)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType(), typeof(MonoBehaviour)))
            {
                if (f.GetValue(target) != null)
                {
                    continue;
                }
                Type ft = f.FieldType;
                if (ft == typeof(string))
                {
                    f.SetValue(target, "");
                }
                else if (ft.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                }
                else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    f.SetValue(target, Activator.CreateInstance(ft));
                }
            }
        }

        /// <summary>
        /// The fields Unity serializes, declared by the type and its bases up to stop.
        /// </summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type, Type stop)
        {
            for (Type t = type; t != null && t != stop; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Members))
                {
                    if (!f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        yield return f;
                    }
                }
            }
        }

        internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            bool wasBuilding = building;
            building = true;
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag, active = source.active };
            building = wasBuilding;
            map[source] = copy;
            if (source.transform is RectTransform rect)
            {
                var copyRect = new RectTransform { gameObject = copy, sizeDelta = rect.sizeDelta };
                copy.components[0] = copyRect;
                copy.transform = copyRect;
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.SetParent(parent, false);
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var clone = (Component)c.ShallowCopy();
                clone.gameObject = copy;
                clone.awoken = clone.started = clone.destroyed = false;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        internal static void Remap(Component component, Dictionary<Object, Object> map)
        {
            for (Type t = component.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Members).Where(f => typeof(Object).IsAssignableFrom(f.FieldType)))
                {
                    if (f.GetValue(component) is Object value && map.TryGetValue(value, out Object copy))
                    {
                        f.SetValue(component, copy);
                    }
                }
            }
        }

        internal static void QueueDestroy(Object obj, double at)
        {
            toDestroy.Add((obj, at));
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform t in Hierarchy(go.transform).Reverse())
                {
                    foreach (Component c in t.gameObject.components.ToList())
                    {
                        DestroyNow(c);
                    }
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                go.transform.parent?.children.Remove(go.transform);
                return;
            }
            var component = (Component)obj;
            if (component.awoken)
            {
                // DestroyNow sends only OnDestroy; Unity first sends OnDisable to an enabled
                // behaviour on an active object.
                Invoke(component, "OnDestroy", null);
            }
            component.destroyed = true;
            if (component is not Transform)
            {
                component.gameObject.components.Remove(component);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = owner };
            Step(coroutine);
            if (!coroutine.done)
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        internal static void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.Where(c => c.routine == routine))
            {
                c.done = true;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner))
            {
                c.done = true;
            }
        }

        internal static void StopCoroutines(GameObject root)
        {
            var owners = Hierarchy(root.transform).SelectMany(t => t.gameObject.components).ToHashSet();
            foreach (Coroutine c in coroutines.Where(c => owners.Contains(c.owner)))
            {
                c.done = true;
            }
        }

        private static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                return;
            }
            c.waitFor = c.routine.Current;
            if (c.waitFor is WaitForSeconds wait)
            {
                c.resumeAt = Time.time + wait.seconds;
            }
            else if (c.waitFor is IEnumerator nested)
            {
                c.waitFor = StartCoroutine(c.owner, nested);
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                }
                if (c.done)
                {
                    coroutines.Remove(c);
                    continue;
                }
                bool ready = c.waitFor switch
                {
                    WaitForEndOfFrame => endOfFrame,
                    WaitForSeconds => !endOfFrame && Time.time >= c.resumeAt - 1e-6,
                    Coroutine inner => inner.done,
                    _ => !endOfFrame,
                };
                if (ready)
                {
                    Step(c);
                }
            }
        }

        /// <summary>
        /// Bodies move only by linearVelocity times deltaTime, with no gravity, drag, mass or
        /// collisions, and a 3D body's constraints are not read, whereas Unity's physics applies
        /// all of these; for example a Rigidbody2D at velocity (5, 0) moves 0.1 along x per 0.02 s
        /// step.
        /// </summary>
        private static void MoveBodies()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody2D body in FindComponents<Rigidbody2D>())
            {
                Vector3 p = body.transform.position;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) == 0)
                {
                    p.x += body.linearVelocity.x * dt;
                }
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) == 0)
                {
                    p.y += body.linearVelocity.y * dt;
                }
                body.transform.position = p;
            }
            foreach (Rigidbody body in FindComponents<Rigidbody>())
            {
                body.transform.position += body.linearVelocity * dt;
            }
        }

        /// <summary>
        /// OnMouseOver each frame to the collider under the mouse, OnMouseExit when it leaves.
        /// </summary>
        private static void MouseOver()
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            GameObject under = Physics.Raycast(ray, out RaycastHit hit, float.PositiveInfinity)
                ? hit.collider.gameObject
                : Physics2D.GetRayIntersection(ray).collider?.gameObject;
            // Only OnMouseOver and OnMouseExit are sent; Unity also sends OnMouseEnter when the
            // pointer first reaches a collider, and OnMouseDown, OnMouseUp and OnMouseDrag on
            // clicks, none of which this method sends.
            if (hovered != null && hovered != under)
            {
                hovered.SendMessage("OnMouseExit");
            }
            hovered = under;
            hovered?.SendMessage("OnMouseOver");
        }
    }

    public static class Time
    {
        private static double now;

        public static float time => (float)now;
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;

        /// <summary>
        /// Every frame advances time by exactly fixedDeltaTime times timeScale, so at the default
        /// 0.02 s and scale 1 deltaTime is 0.02 in Update and FixedUpdate alike and 50 frames make
        /// one second; Unity measures real frame time and runs FixedUpdate zero or more times per
        /// frame to keep its own step.
        /// </summary>
        internal static void Step()
        {
            deltaTime = fixedDeltaTime * timeScale;
            now += deltaTime;
        }

        internal static void Reset()
        {
            now = 0;
            deltaTime = 0f;
            timeScale = 1f;
        }
    }

    public static class Application
    {
        /// <summary>
        /// The folder named by GAME_DATA_PATH, else a folder under the user's local data.
        /// </summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("GAME_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-data");

        public static void Quit()
        {
            EngineHost.Quit();
        }
    }

    /// <summary>
    /// Float preferences, written to PlayerPrefs.txt in the data folder by Save.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, float> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        private static Dictionary<string, float> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, float>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string[] kv in File.ReadAllLines(FilePath).Select(l => l.Split('=')).Where(kv => kv.Length == 2))
                        {
                            values[kv[0]] = float.Parse(kv[1], System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                }
                return values;
            }
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out float v) ? v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "=" + kv.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }

        internal static void Reset()
        {
            values = null;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }

        /// <summary>
        /// Width, height and mode change at once; Unity applies a resolution switch only when the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        /// <summary>
        /// The screen is fixed at 1920 by 1080 full screen at start and on every reset, whatever
        /// the display; Unity reports the real window size.
        /// </summary>
        internal static void Reset()
        {
            SetResolution(1920, 1080, true);
        }

        static Screen()
        {
            Reset();
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        /// <summary>
        /// Both values are only stored; Unity would lock or hide the system pointer.
        /// </summary>
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    /// <summary>
    /// Writes each message to standard output with its level.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("Log", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogError(object message)
        {
            Write("Error", message);
        }

        public static void LogException(Exception exception)
        {
            // Keeps only the exception's type, message and the first stack trace line; Unity logs
            // the full trace.
            Write("Exception", exception.GetType().Name + ": " + exception.Message + " " + exception.StackTrace?.Split('\n')[0].Trim());
        }

        /// <summary>
        /// Draws nothing; in Unity the ray appears in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        private static void Write(string level, object message)
        {
            Console.WriteLine(level + ": " + (message == null ? "Null" : message.ToString()));
        }
    }

    public static class Random
    {
        /// <summary>
        /// The generator is seeded with 0 here and again by InitState(0) in EngineHost.Reset, so
        /// each run draws the same numbers. System.Random also gives other sequences than Unity's
        /// generator for the same seed, and Unity's Random starts from a different seed each run.
        /// </summary>
        private static System.Random random = new System.Random(0);

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only name and buildIndex are kept; Unity's Scene also reports path, isLoaded and rootCount.
    /// </summary>
    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }

        public Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }
    }

    /// <summary>
    /// A load takes effect at the end of the frame.
    /// </summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return EngineHost.activeScene;
        }

        public static void LoadScene(string sceneName)
        {
            int index = EngineHost.SceneIndex(sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            EngineHost.RequestScene(index);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            EngineHost.RequestScene(sceneBuildIndex);
        }
    }
}
