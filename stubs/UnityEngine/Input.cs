// Stand-in for the Unity engine: the old Input class and the Input System, fed by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's legacy Input class and the Input System, fed by the host. KeyCode has just
    /// three members, numbered 0 to 2, unlike Unity's, where Escape is 27 and F9 is 290.
    /// </summary>
    public enum KeyCode
    {
        None,
        Escape,
        F9
    }

    /// <summary>
    /// Axes are held until set again; keys and the mouse button are down for one frame.
    /// </summary>
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseDown;

        private static Vector3 position;

        /// <summary>
        /// A locked cursor stays at the centre of the screen.
        /// </summary>
        public static Vector3 mousePosition
        {
            get => Cursor.lockState == CursorLockMode.Locked ? new Vector3(Screen.width / 2f, Screen.height / 2f, 0f) : position;
            internal set => position = value;
        }

        public static Vector3 mousePositionDelta { get; internal set; }

        /// <summary>
        /// This returns the raw value with no smoothing, unlike Unity, which smooths keyboard axes.
        /// An axis that was never set gives 0 here, where Unity throws an ArgumentException.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return GetAxisRaw(axisName);
        }

        public static float GetAxisRaw(string axisName)
        {
            return axes.TryGetValue(axisName, out float v) ? v : 0f;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        /// <summary>
        /// Only button 0 can report a press in this stub, while Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = false;
            mousePositionDelta = Vector3.zero;
            InputSystem.Gamepad.current?.EndFrame();
        }

        internal static void Reset()
        {
            EndFrame();
            axes.Clear();
            position = Vector3.zero;
            Cursor.lockState = CursorLockMode.None;
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        public bool wasPressedThisFrame { get; internal set; }
    }
}

namespace UnityEngine.InputSystem
{
    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();

        public void WarpCursorPosition(Vector2 position)
        {
            Input.mousePosition = position;
        }
    }

    /// <summary>
    /// Null until the host connects a gamepad; then every fed action is its input in that frame.
    /// </summary>
    public class Gamepad
    {
        public static Gamepad current { get; internal set; }

        public bool wasUpdatedThisFrame { get; internal set; }
        public Controls.ButtonControl buttonSouth { get; } = new Controls.ButtonControl();

        internal void EndFrame()
        {
            wasUpdatedThisFrame = buttonSouth.wasPressedThisFrame = false;
        }
    }

    /// <summary>
    /// The value sent with an action's message.
    /// </summary>
    public class InputValue
    {
        private readonly object value;

        public InputValue(object value)
        {
            this.value = value;
        }

        public bool isPressed => value is float f ? f >= 0.5f : value is Vector2 v && v.magnitude >= 0.5f;

        public T Get<T>()
        {
            if (value is T t)
            {
                return t;
            }
            throw new InvalidOperationException("Cannot read value of type " + typeof(T).Name + " from " + (value?.GetType().Name ?? "nothing"));
        }
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            public bool performed { get; internal set; }
        }

        public string name { get; }
        public bool enabled { get; private set; }
        public event Action<CallbackContext> performed;

        public InputAction(string name)
        {
            this.name = name;
        }

        public void Enable()
        {
            enabled = true;
        }

        public void Disable()
        {
            enabled = false;
        }

        /// <summary>
        /// Calls each handler; one that throws is logged and the others still run.
        /// </summary>
        internal void Perform()
        {
            foreach (Action<CallbackContext> handler in performed?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                try
                {
                    handler(new CallbackContext { performed = true });
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public class InputActionMap
    {
        public string name { get; }
        public List<InputAction> actions { get; } = new List<InputAction>();

        public InputActionMap(string name)
        {
            this.name = name;
        }

        public void Enable()
        {
            actions.ForEach(a => a.Enable());
        }

        public void Disable()
        {
            actions.ForEach(a => a.Disable());
        }
    }

    public class InputActionAsset : Object, IEnumerable<InputAction>
    {
        public List<InputActionMap> actionMaps { get; } = new List<InputActionMap>();

        /// <summary>
        /// Reads the maps and their actions from a .inputactions file.
        /// </summary>
        public static InputActionAsset FromJson(string json)
        {
            var asset = new InputActionAsset();
            foreach (JToken map in JObject.Parse(json)["maps"])
            {
                var actionMap = new InputActionMap((string)map["name"]);
                actionMap.actions.AddRange(map["actions"].Select(a => new InputAction((string)a["name"])));
                asset.actionMaps.Add(actionMap);
            }
            return asset;
        }

        public InputAction this[string actionName] =>
            FindAction(actionName) ?? throw new KeyNotFoundException("Cannot find action '" + actionName + "'");

        /// <summary>
        /// Matches the action name exactly and case-sensitively, whereas Unity's FindAction ignores
        /// case and also accepts "map/action".
        /// </summary>
        public InputAction FindAction(string actionName)
        {
            return this.FirstOrDefault(a => a.name == actionName);
        }

        public InputActionMap FindActionMap(string mapName)
        {
            return actionMaps.FirstOrDefault(m => m.name == mapName);
        }

        public IEnumerator<InputAction> GetEnumerator()
        {
            return actionMaps.SelectMany(m => m.actions).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Sends "On" + the action's name to every component of its object, as Unity's Send Messages
    /// behaviour does; enabling it activates the default map and disabling deactivates it.
    /// </summary>
    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions;
        public string defaultActionMap = "Player";
        /// <summary>
        /// Set only by whether a gamepad is connected, not taken from the asset's control schemes
        /// as in Unity.
        /// </summary>
        public string currentControlScheme => Gamepad.current != null ? "Gamepad" : "Keyboard&Mouse";

        private void Awake()
        {
            ActivateInput();
        }

        public void ActivateInput()
        {
            actions.FindActionMap(defaultActionMap)?.Enable();
        }

        public void DeactivateInput()
        {
            actions.FindActionMap(defaultActionMap)?.Disable();
        }

        internal override void OnEnabledChanged()
        {
            if (enabled)
            {
                ActivateInput();
            }
            else
            {
                DeactivateInput();
            }
        }

        internal bool Feed(string actionName, object value)
        {
            InputAction action = actions.FindAction(actionName);
            if (action == null)
            {
                return false;
            }
            if (action.enabled && enabled)
            {
                action.Perform();
                gameObject.SendMessage("On" + actionName, new InputValue(value));
            }
            return true;
        }
    }
}
