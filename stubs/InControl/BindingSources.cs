// Stand-in for InControl (InControl): binding sources that read the engine's Input (keys, mouse) or a gamepad (none connected).
using System;
using System.Text;
using UnityEngine;

namespace InControl
{
    public abstract class BindingSource : IEquatable<BindingSource>
    {
        public abstract string Name { get; }
        public abstract BindingSourceType BindingSourceType { get; }
        public abstract float GetValue();
        internal abstract string Save();

        public bool Equals(BindingSource other)
        {
            return other != null && other.BindingSourceType == BindingSourceType && other.Save() == Save();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as BindingSource);
        }

        public override int GetHashCode()
        {
            return Save().GetHashCode();
        }

        internal static BindingSource Load(string text)
        {
            int colon = text.IndexOf(':');
            if (colon < 0)
            {
                return null;
            }
            string kind = text.Substring(0, colon);
            string value = text.Substring(colon + 1);
            Key key;
            Mouse mouse;
            InputControlType control;
            if (kind == "Key" && Enum.TryParse(value, out key))
            {
                return new KeyBindingSource(key);
            }
            if (kind == "Mouse" && Enum.TryParse(value, out mouse))
            {
                return new MouseBindingSource(mouse);
            }
            if (kind == "Device" && Enum.TryParse(value, out control))
            {
                return new DeviceBindingSource(control);
            }
            return null;
        }

        // "LeftControl" -> "Left Control".
        internal static string Spaced(string name)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i]))
                {
                    sb.Append(' ');
                }
                sb.Append(name[i]);
            }
            return sb.ToString();
        }
    }

    public class KeyBindingSource : BindingSource
    {
        public Key Control { get; private set; }

        public KeyBindingSource(Key key)
        {
            Control = key;
        }

        public override string Name
        {
            get
            {
                string n = Control.ToString();
                if (n.StartsWith("Key") && n.Length == 4)
                {
                    return n.Substring(3);
                }
                if (n.StartsWith("Pad") && n.Length == 4)
                {
                    return "Num " + n.Substring(3);
                }
                return Spaced(n);
            }
        }

        public override BindingSourceType BindingSourceType
        {
            get { return BindingSourceType.KeyBindingSource; }
        }

        public override float GetValue()
        {
            switch (Control)
            {
                case Key.Shift:
                    return Down("LeftShift") || Down("RightShift") ? 1f : 0f;
                case Key.Alt:
                    return Down("LeftAlt") || Down("RightAlt") ? 1f : 0f;
                case Key.Control:
                    return Down("LeftControl") || Down("RightControl") ? 1f : 0f;
                case Key.Command:
                    return Down("LeftCommand") || Down("RightCommand") ? 1f : 0f;
            }
            return Down(KeyCodeName(Control)) ? 1f : 0f;
        }

        private static string KeyCodeName(Key key)
        {
            string n = key.ToString();
            if (n.StartsWith("Key") && n.Length == 4)
            {
                return "Alpha" + n.Substring(3);
            }
            if (n.StartsWith("Pad") && n.Length == 4)
            {
                return "Keypad" + n.Substring(3);
            }
            switch (key)
            {
                case Key.PadDivide: return "KeypadDivide";
                case Key.PadMultiply: return "KeypadMultiply";
                case Key.PadMinus: return "KeypadMinus";
                case Key.PadPlus: return "KeypadPlus";
                case Key.PadEnter: return "KeypadEnter";
                case Key.PadPeriod: return "KeypadPeriod";
            }
            return n;
        }

        // Keys map to KeyCode by name; a name KeyCode lacks is never down.
        private static bool Down(string keyCodeName)
        {
            KeyCode code;
            return Enum.TryParse(keyCodeName, out code) && Input.GetKey(code);
        }

        internal override string Save()
        {
            return "Key:" + Control;
        }
    }

    public class MouseBindingSource : BindingSource
    {
        // Mouse movement counts Input.GetAxis("Mouse X"/"Mouse Y") times this scale.
        public static float ScaleX = 1f;
        public static float ScaleY = 1f;
        public static float ScaleZ = 1f;

        public Mouse Control { get; private set; }

        public MouseBindingSource(Mouse mouse)
        {
            Control = mouse;
        }

        public override string Name
        {
            get
            {
                switch (Control)
                {
                    case Mouse.LeftButton: return "Left Mouse Button";
                    case Mouse.RightButton: return "Right Mouse Button";
                    case Mouse.MiddleButton: return "Middle Mouse Button";
                    case Mouse.NegativeX: return "Mouse Left";
                    case Mouse.PositiveX: return "Mouse Right";
                    case Mouse.NegativeY: return "Mouse Down";
                    case Mouse.PositiveY: return "Mouse Up";
                    case Mouse.PositiveScrollWheel: return "Wheel Up";
                    case Mouse.NegativeScrollWheel: return "Wheel Down";
                }
                return "Mouse " + Spaced(Control.ToString().Replace("Button", "Button "));
            }
        }

        public override BindingSourceType BindingSourceType
        {
            get { return BindingSourceType.MouseBindingSource; }
        }

        public override float GetValue()
        {
            switch (Control)
            {
                case Mouse.None: return 0f;
                case Mouse.LeftButton: return Input.GetMouseButton(0) ? 1f : 0f;
                case Mouse.RightButton: return Input.GetMouseButton(1) ? 1f : 0f;
                case Mouse.MiddleButton: return Input.GetMouseButton(2) ? 1f : 0f;
                case Mouse.NegativeX: return Math.Max(0f, -Input.GetAxis("Mouse X") * ScaleX);
                case Mouse.PositiveX: return Math.Max(0f, Input.GetAxis("Mouse X") * ScaleX);
                case Mouse.NegativeY: return Math.Max(0f, -Input.GetAxis("Mouse Y") * ScaleY);
                case Mouse.PositiveY: return Math.Max(0f, Input.GetAxis("Mouse Y") * ScaleY);
                case Mouse.PositiveScrollWheel: return Math.Max(0f, Input.GetAxis("Mouse ScrollWheel") * ScaleZ);
                case Mouse.NegativeScrollWheel: return Math.Max(0f, -Input.GetAxis("Mouse ScrollWheel") * ScaleZ);
            }
            // Button4 is mouse button 3, Button5 is 4, ...
            return Input.GetMouseButton(3 + (Control - Mouse.Button4)) ? 1f : 0f;
        }

        internal bool IsAxis
        {
            get { return Control >= Mouse.NegativeX && Control <= Mouse.NegativeScrollWheel; }
        }

        internal override string Save()
        {
            return "Mouse:" + Control;
        }
    }

    // No gamepad is connected in the stand-in, so a device control reads 0.
    public class DeviceBindingSource : BindingSource
    {
        public InputControlType Control { get; private set; }

        public DeviceBindingSource(InputControlType control)
        {
            Control = control;
        }

        public override string Name
        {
            get { return Spaced(Control.ToString()); }
        }

        public override BindingSourceType BindingSourceType
        {
            get { return BindingSourceType.DeviceBindingSource; }
        }

        public override float GetValue()
        {
            return 0f;
        }

        internal override string Save()
        {
            return "Device:" + Control;
        }
    }
}
