// Stand-in for Unity's Input System package, not the package: devices, actions and PlayerInput,
// with only the members that the game's scripts call. The host plugs in devices and presses actions.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputDeviceChange { Added, Disconnected }

    public class InputDevice
    {
        public int deviceId { get; }
        public string name { get; }

        internal InputDevice(int deviceId, string name)
        {
            this.deviceId = deviceId;
            this.name = name;
        }
    }

    public class InputControl
    {
        public InputDevice device { get; }

        public InputControl(InputDevice device) { this.device = device; }
    }

    public static class InputSystem
    {
        private static readonly List<InputDevice> deviceList = new List<InputDevice>();
        private static int lastDeviceId;

        public static IReadOnlyList<InputDevice> devices => deviceList;
        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

        // Plugs in a new device with the next id
        public static InputDevice AddDevice(string name)
        {
            InputDevice device = new InputDevice(++lastDeviceId, name);
            deviceList.Add(device);
            onDeviceChange?.Invoke(device, InputDeviceChange.Added);
            return device;
        }

        internal static void Reset()
        {
            deviceList.Clear();
            lastDeviceId = 0;
            onDeviceChange = null;
        }
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            private readonly object value;
            public bool started { get; }
            public InputControl control { get; }

            // Not Unity API: the host builds the context of a press
            public CallbackContext(object value, bool started = false, InputControl control = null)
            {
                this.value = value;
                this.started = started;
                this.control = control;
            }

            /// <summary>
            /// Only a boxed true counts as pressed in this stub; Unity compares the control's value
            /// with a press point, so a float such as 1 would count there too.
            /// </summary>
            public bool ReadValueAsButton() => value is true;
            public T ReadValue<T>() => (T)value;
        }

        private bool enabled;
        public event Action<CallbackContext> performed;

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        // Not Unity API: the host performs the action; a disabled action ignores it
        public void Perform(CallbackContext context)
        {
            if (enabled) performed?.Invoke(context);
        }
    }

    public class InputActionReference : Object
    {
        public InputAction action { get; private set; }

        public static InputActionReference Create(InputAction action) => new InputActionReference { action = action };
    }

    public class InputActionAsset : Object { }

    public class InputActionMap
    {
        public string name { get; }

        internal InputActionMap(string name) { this.name = name; }
    }

    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions;
        public string defaultActionMap;
        public bool inputIsActive { get; private set; }
        public InputActionMap currentActionMap { get; private set; }

        private void Awake()
        {
            SwitchCurrentActionMap(defaultActionMap);
            ActivateInput();
        }

        public void ActivateInput() => inputIsActive = true;
        public void DeactivateInput() => inputIsActive = false;
        /// <summary>
        /// Any name, null included, becomes the current map here without a lookup; Unity looks the
        /// name up in the actions asset.
        /// </summary>
        public void SwitchCurrentActionMap(string mapNameOrId) => currentActionMap = new InputActionMap(mapNameOrId);
    }
}
