/*
 * Turns one typed line into one action on the running game. The first word picks the action and
 * the rest are its arguments. Device input and triggers go to EngineHost. set, get and call reach
 * any component's members through Inspector and reflection. show prints what is drawn, and any
 * other word is fed as an input action. Every branch that breaks out of the switch is followed by
 * exactly one frame, while wait, get and show return before it. Argument and parse errors are
 * printed after "? " and the prompt loop goes on.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The host's devices, screen and inspector, one command a line; each input is followed by one
    /// frame.
    /// </summary>
    public static class Commands
    {
        public static void Run(string line)
        {
            // Repeated spaces make no empty words, so "key  Space" still has two words; a blank
            // line returns at once and runs no frame.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            try
            {
                Execute(words[0], words.Skip(1).ToArray());
            }
            catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("? " + e.Message);
            }
        }

        private static void Execute(string command, string[] args)
        {
            switch (command)
            {
                case "key":
                    // Enum.Parse matches the KeyCode name exactly as typed and throws
                    // ArgumentException for an unknown name.
                    EngineHost.PressKey(Enum.Parse<KeyCode>(args[0]));
                    break;
                case "axis":
                    // The last word is the value and the words before it, joined, are the axis
                    // name: "axis Move X 0.5" sets "Move X" to 0.5.
                    EngineHost.SetAxis(string.Join(" ", args.SkipLast(1)), Number(args[^1]));
                    break;
                case "mouse":
                    EngineHost.MoveMouse(new Vector2(Number(args[0]), Number(args[1])));
                    break;
                case "click":
                    EngineHost.Click();
                    break;
                case "gamepad":
                    EngineHost.ConnectGamepad(args.Length > 0 && args[0] == "south");
                    break;
                case "quit":
                    Application.Quit();
                    break;
                case "enter":
                    EngineHost.EnterTrigger(Find(args[0]), Player());
                    break;
                case "exit":
                    EngineHost.ExitTrigger(Find(args[0]), Player());
                    break;
                case "set":
                    object control = Component(args[0], args[1]);
                    // The text is converted to the member's declared type, so "set Player Player2D
                    // movementSpeed 3" parses 3 as a float. The value is a single word, so it
                    // cannot contain spaces.
                    Inspector.Set(control, args[2], Convert(args[3], Inspector.TypeOf(control, args[2])));
                    break;
                case "call":
                    object called = Component(args[0], args[1]);
                    // Only a Component is checked for an inactive hierarchy; a GameObject target
                    // is not a Component and skips the check.
                    if (called is Component component && !component.gameObject.activeInHierarchy)
                    {
                        throw new InvalidOperationException(args[0] + " is hidden");
                    }
                    // Any words after the method name are joined into one argument, so a string
                    // may contain spaces. With none, null selects a zero-parameter method.
                    Call(called, args[2], args.Length > 3 ? string.Join(" ", args.Skip(3)) : null);
                    break;
                case "wait":
                    EngineHost.Wait(Number(args[0]));
                    // Returns rather than breaks, so no extra frame follows.
                    return;
                case "get":
                    Console.WriteLine(Describe(Inspector.Get(Component(args[0], args[1]), args[2])));
                    return;
                case "show":
                    Show();
                    return;
                default:
                    // With no arguments the action gets 1f, with one a float, and with two a
                    // Vector2 ("Move 0 1" gives (0, 1)); words after the second are ignored.
                    object value = args.Length == 0 ? 1f : args.Length == 1 ? Number(args[0]) : new Vector2(Number(args[0]), Number(args[1]));
                    if (!EngineHost.FeedAction(command, value))
                    {
                        // FeedAction returning false means no action of that name exists.
                        throw new ArgumentException("no such command or action: " + command);
                    }
                    break;
            }
            EngineHost.Frame();
        }

        private static float Number(string text)
        {
            // Invariant culture makes "0.5" parse the same whatever the machine's locale.
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An object of the scene by name, inactive ones included.
        /// </summary>
        public static GameObject Find(string name)
        {
            // Names are matched exactly, and the first object in EngineHost.Objects wins when two
            // share a name.
            return EngineHost.Objects.FirstOrDefault(o => o.name == name) ?? throw new ArgumentException("no object " + name);
        }

        private static GameObject Player()
        {
            // The enter and exit commands need an object tagged Player; the scene builders tag one
            // in Overworld and Interior.
            return GameObject.FindGameObjectWithTag("Player") ?? throw new ArgumentException("no player in this scene");
        }

        private static object Component(string objectName, string typeName)
        {
            GameObject go = Find(objectName);
            // "GameObject" returns the object itself. Otherwise the component's short runtime type
            // name must match exactly, so a base class name does not find a derived component.
            return typeName == "GameObject" ? go : go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == typeName)
                ?? throw new ArgumentException(objectName + " has no " + typeName);
        }

        private static void Call(object target, string methodName, string argument)
        {
            MethodInfo method = null;
            // Members is DeclaredOnly, so each type in the chain is searched in turn. The nearest
            // type with a method of that name and parameter count (0 or 1) wins, and overloads are
            // told apart by count only.
            for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
            {
                method = t.GetMethods(Inspector.Members).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1));
            }
            if (method == null)
            {
                throw new ArgumentException(target.GetType().Name + " has no " + methodName);
            }
            object result;
            try
            {
                // Exceptions thrown inside the method arrive wrapped in TargetInvocationException;
                // the inner one is logged and nothing is printed, and the frame after the switch
                // still runs.
                result = method.Invoke(target, argument == null ? null : new[] { Convert(argument, method.GetParameters()[0].ParameterType) });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return;
            }
            // A method returning an IEnumerator on a MonoBehaviour is started as a coroutine
            // instead of printed; other non-void results are printed and void ones print nothing.
            if (result is System.Collections.IEnumerator routine && target is MonoBehaviour behaviour)
            {
                behaviour.StartCoroutine(routine);
            }
            else if (method.ReturnType != typeof(void))
            {
                Console.WriteLine(Describe(result));
            }
        }

        /// <summary>
        /// A string, a number, or by the type the named object, its component, or a named asset.
        /// </summary>
        private static object Convert(string text, Type type)
        {
            // The checks run in order, so a string parameter takes the text as is before any
            // parsing.
            if (type == typeof(string))
            {
                return text;
            }
            if (type == typeof(InputValue))
            {
                return new InputValue(Number(text));
            }
            if (type.IsPrimitive)
            {
                // Primitives are parsed as a float and then converted, so "2.7" for an int
                // parameter rounds to 3 and "1" for a bool gives true.
                return System.Convert.ChangeType(Number(text), type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(GameObject))
            {
                return Find(text);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                // Unlike the set, get and call lookups, this takes the first component assignable
                // to the type and gives null when there is none.
                return Find(text).GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
            }
            // Anything else must be an asset the scene builders registered under this name with a
            // matching type.
            return Scenes.Asset(text, type) ?? throw new ArgumentException("no " + type.Name + " " + text);
        }

        private static string Describe(object value)
        {
            // Collections other than strings are printed element by element and recursively, so a
            // list of lists prints as nested brackets; null prints as "null".
            return value is System.Collections.IEnumerable list && value is not string
                ? "[" + string.Join(", ", list.Cast<object>().Select(Describe)) + "]"
                : value?.ToString() ?? "null";
        }

        /// <summary>
        /// What the screen would show: each active object that draws something.
        /// </summary>
        private static void Show()
        {
            // The header gives the scene, time scale and the UI selection, or "none" when there is
            // no EventSystem or nothing is selected.
            Console.WriteLine("scene " + SceneManager.GetActiveScene().name + ", time scale " + Time.timeScale
                + ", selected " + (UnityEngine.EventSystems.EventSystem.current?.currentSelectedGameObject?.name ?? "none"));
            foreach (GameObject go in EngineHost.Objects.Where(o => o.activeInHierarchy))
            {
                foreach (Component c in go.GetComponents<Component>())
                {
                    // Only enabled text with non-empty content, enabled UI images and enabled
                    // sprite renderers count, so one object may print several lines or none.
                    string drawn = c switch
                    {
                        TMPro.TMP_Text t when t.enabled && t.text.Length > 0 => "\"" + t.text.Replace("\n", "\\n") + "\"",
                        UnityEngine.UI.Image i when i.enabled => (i.sprite?.name ?? "no sprite") + " alpha " + i.color.a.ToString("0.##", CultureInfo.InvariantCulture),
                        SpriteRenderer s when s.enabled => (s.sprite?.name ?? "no sprite") + " alpha " + s.color.a.ToString("0.##", CultureInfo.InvariantCulture),
                        _ => null,
                    };
                    if (drawn != null)
                    {
                        Console.WriteLine("  " + go.name + " " + go.transform.position + ": " + drawn);
                    }
                }
            }
        }
    }
}
