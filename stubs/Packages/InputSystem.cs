// Stand-in for Unity's Input System package and the legacy Input class: actions read by name from the state
// that the host sets (Host.Press, Host.Release, Host.SetValue), gamepads plugged in or out by the host,
// and binding overrides loaded from and cleared back to the actions' default paths.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Input
    {
        public static bool GetButtonDown(string name) => InputSystem.InputSystem.State(name).pressFrame == Time.frameCount;
    }
}

namespace UnityEngine.InputSystem
{
    public enum InputDeviceChange { Added, Removed, Disconnected, Reconnected, Enabled, Disabled, UsageChanged, ConfigurationChanged }

    public class InputDevice
    {
    }
    public class Gamepad : InputDevice
    {
    }

    public static class InputSystem
    {
        internal class ActionState { public bool pressed; public int pressFrame = -1, releaseFrame = -1; public Vector2 value; }
        static readonly Dictionary<string, ActionState> states = new Dictionary<string, ActionState>();
        static readonly List<InputDevice> plugged = new List<InputDevice>();
        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;
        public static T GetDevice<T>() where T : InputDevice => plugged.OfType<T>().LastOrDefault();

        static InputSystem() { Host.onReset += () => { states.Clear(); plugged.Clear(); onDeviceChange = null; }; }
        internal static ActionState State(string name)
        {
            if (!states.TryGetValue(name, out var s)) states[name] = s = new ActionState();
            return s;
        }
        // The host's input, taking effect from the next frame.
        internal static void Press(string name) { var s = State(name); s.pressed = true; s.pressFrame = Time.frameCount + 1; s.value = Vector2.one; }
        internal static void Release(string name) { var s = State(name); s.pressed = false; s.releaseFrame = Time.frameCount + 1; s.value = Vector2.zero; }
        internal static void SetValue(string name, Vector2 v) { var s = State(name); s.value = v; s.pressed = v != Vector2.zero; }
        internal static InputDevice Plug(InputDevice d, bool plug)
        {
            if (plug) { plugged.Add(d); onDeviceChange?.Invoke(d, InputDeviceChange.Added); }
            else if (plugged.Remove(d)) onDeviceChange?.Invoke(d, InputDeviceChange.Disconnected);
            return d;
        }
    }

    public struct InputBinding
    {
        public string id { get; set; }
        public string path { get; set; }
        public string overridePath { get; set; }
        public string effectivePath => string.IsNullOrEmpty(overridePath) ? path : overridePath;
    }

    public class InputAction
    {
        internal InputBinding[] bindingList;
        public InputAction(string name, string binding = null)
        {
            this.name = name;
            bindingList = binding == null ? new InputBinding[0] : new[] { new InputBinding { id = Guid.NewGuid().ToString(), path = binding } };
        }
        public string name { get; }
        public InputActionMap actionMap { get; internal set; }
        public IReadOnlyList<InputBinding> bindings => bindingList;
        internal bool enabled;
        public void Enable() => enabled = true;
        public void Disable() => enabled = false;
        InputSystem.ActionState S => InputSystem.State(name);
        public bool triggered => S.pressFrame == Time.frameCount;
        public bool IsPressed() => S.pressed;
        public bool WasReleasedThisFrame() => S.releaseFrame == Time.frameCount;
        public T ReadValue<T>() where T : struct
        {
            object v = typeof(T) == typeof(Vector2) ? S.value : typeof(T) == typeof(float) ? (object)(S.pressed ? 1f : 0f) : default(T);
            return (T)v;
        }
    }

    public class InputActionMap
    {
        readonly List<InputAction> list = new List<InputAction>();
        public InputActionMap(string name) { this.name = name; }
        public string name { get; }
        public IReadOnlyList<InputAction> actions => list;
        public InputAction AddAction(string name, string binding = null)
        {
            var a = new InputAction(name, binding) { actionMap = this };
            list.Add(a);
            return a;
        }
        public InputAction FindAction(string n) => actions.FirstOrDefault(a => a.name == n);
        public void Enable() { foreach (var a in actions) a.Enable(); }
        public void Disable() { foreach (var a in actions) a.Disable(); }
    }

    public class InputActionAsset : ScriptableObject
    {
        readonly List<InputActionMap> maps = new List<InputActionMap>();
        public IReadOnlyList<InputActionMap> actionMaps => maps;
        public void AddActionMap(InputActionMap m) { maps.Add(m); }
        public InputAction FindAction(string n) => maps.Select(m => m.FindAction(n)).FirstOrDefault(a => a != null);
        public InputAction this[string n] => FindAction(n) ?? throw new KeyNotFoundException("Cannot find action '" + n + "'");
        public void Enable() { foreach (var m in maps) m.Enable(); }
        public void Disable() { foreach (var m in maps) m.Disable(); }
    }

    public static class InputActionRebindingExtensions
    {
        static IEnumerable<InputAction> Actions(object c) => c is InputActionAsset a ? a.actionMaps.SelectMany(m => m.actions) : ((InputActionMap)c).actions;
        // The JSON the game saves: {"bindings":[{"action":"Map/Action","id":"...","path":"<Keyboard>/x"}]}
        public static void LoadBindingOverridesFromJson(this InputActionAsset asset, string json, bool removeExisting = true)
        {
            if (removeExisting) RemoveAllBindingOverrides(asset);
            using var doc = JsonDocument.Parse(json);
            foreach (var b in doc.RootElement.GetProperty("bindings").EnumerateArray())
            {
                string id = b.TryGetProperty("id", out var i) ? i.GetString() : null;
                string action = b.TryGetProperty("action", out var n) ? n.GetString() : "";
                string path = b.GetProperty("path").GetString();
                foreach (var a in Actions(asset))
                    for (int k = 0; k < a.bindingList.Length; k++)
                        if (a.bindingList[k].id == id || (a.actionMap.name + "/" + a.name) == action || a.name == action)
                            a.bindingList[k].overridePath = path;
            }
        }
        public static void RemoveAllBindingOverrides(this InputActionAsset asset) { foreach (var m in asset.actionMaps) m.RemoveAllBindingOverrides(); }
        public static void RemoveAllBindingOverrides(this InputActionMap map)
        {
            foreach (var a in map.actions) for (int k = 0; k < a.bindingList.Length; k++) a.bindingList[k].overridePath = null;
        }
    }

    public class PlayerInput : Behaviour
    {
        public InputActionAsset actions { get; set; }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    internal static class Placeholder { }
}

namespace UnityEngine.InputSystem.DualShock
{
    internal static class Placeholder { }
}
