// Stand-in for InControl (InControl): input controls, player actions and action sets that read their bindings once a frame.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using UnityEngine;

namespace InControl
{
    public class OneAxisInputControl
    {
        private float m_Value;
        private float m_LastValue;
        private float m_RawValue;

        public float StateThreshold { get; set; }

        // Brings the value up to date for this frame (player actions ask their set).
        protected virtual void Refresh()
        {
        }

        internal void Commit(float value, float rawValue)
        {
            m_LastValue = m_Value;
            m_Value = value;
            m_RawValue = rawValue;
        }

        internal float ValueNoRefresh
        {
            get { return m_Value; }
        }

        public float Value
        {
            get { Refresh(); return m_Value; }
        }

        public float LastValue
        {
            get { Refresh(); return m_LastValue; }
        }

        public float RawValue
        {
            get { Refresh(); return m_RawValue; }
        }

        public bool IsPressed
        {
            get { Refresh(); return Math.Abs(m_Value) > StateThreshold; }
        }

        public bool LastState
        {
            get { Refresh(); return Math.Abs(m_LastValue) > StateThreshold; }
        }

        public bool WasPressed
        {
            get { return IsPressed && !LastState; }
        }

        public bool WasReleased
        {
            get { return !IsPressed && LastState; }
        }

    }

    public class TwoAxisInputControl
    {
        private Vector2 m_Value;

        protected virtual void Refresh()
        {
        }

        // Non-raw input is limited to the unit circle; raw (mouse) input is passed on as is.
        internal void Commit(float x, float y, bool raw)
        {
            float magnitude = (float)Math.Sqrt(x * x + y * y);
            if (!raw && magnitude > 1f)
            {
                x /= magnitude;
                y /= magnitude;
            }
            m_Value = new Vector2(x, y);
        }

        public float X
        {
            get { Refresh(); return m_Value.x; }
        }

        public float Y
        {
            get { Refresh(); return m_Value.y; }
        }

        public Vector2 Value
        {
            get { Refresh(); return m_Value; }
        }

    }

    public class PlayerAction : OneAxisInputControl
    {
        private readonly List<BindingSource> m_Bindings = new List<BindingSource>();

        public string Name { get; private set; }
        public PlayerActionSet Owner { get; private set; }
        public BindingSourceType LastInputType { get; private set; }
        internal bool LastInputWasMouseAxis;

        public PlayerAction(string name, PlayerActionSet owner)
        {
            Name = name;
            Owner = owner;
            owner.Add(this);
        }

        public ReadOnlyCollection<BindingSource> Bindings
        {
            get { return m_Bindings.AsReadOnly(); }
        }

        protected override void Refresh()
        {
            Owner.Update();
        }

        public void AddDefaultBinding(Key key)
        {
            AddDefaultBinding(new KeyBindingSource(key));
        }

        public void AddDefaultBinding(Mouse control)
        {
            AddDefaultBinding(new MouseBindingSource(control));
        }

        public void AddDefaultBinding(InputControlType control)
        {
            AddDefaultBinding(new DeviceBindingSource(control));
        }

        public void AddDefaultBinding(BindingSource binding)
        {
            AddBinding(binding);
        }

        public bool AddBinding(BindingSource binding)
        {
            if (binding == null || m_Bindings.Contains(binding))
            {
                return false;
            }
            m_Bindings.Add(binding);
            return true;
        }

        public void ClearBindings()
        {
            m_Bindings.Clear();
        }

        // The strongest binding wins, as in InControl.
        internal void UpdateBindings()
        {
            float value = 0f;
            BindingSource strongest = null;
            foreach (BindingSource binding in m_Bindings)
            {
                float v = binding.GetValue();
                if (Math.Abs(v) > Math.Abs(value))
                {
                    value = v;
                    strongest = binding;
                }
            }
            if (strongest != null)
            {
                LastInputType = strongest.BindingSourceType;
                MouseBindingSource mouse = strongest as MouseBindingSource;
                LastInputWasMouseAxis = mouse != null && mouse.IsAxis;
                Owner.LastInputType = LastInputType;
            }
            float clamped = LastInputWasMouseAxis && strongest != null ? value : Math.Min(1f, value);
            Commit(clamped, value);
        }

        internal float CurrentValue(out bool mouseAxis)
        {
            mouseAxis = LastInputWasMouseAxis && ValueNoRefresh != 0f;
            return ValueNoRefresh;
        }
    }

    public class PlayerTwoAxisAction : TwoAxisInputControl
    {
        private readonly PlayerAction m_NegativeX;
        private readonly PlayerAction m_PositiveX;
        private readonly PlayerAction m_NegativeY;
        private readonly PlayerAction m_PositiveY;
        private readonly PlayerActionSet m_Owner;

        internal PlayerTwoAxisAction(PlayerActionSet owner, PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            m_Owner = owner;
            m_NegativeX = negativeX;
            m_PositiveX = positiveX;
            m_NegativeY = negativeY;
            m_PositiveY = positiveY;
        }

        protected override void Refresh()
        {
            m_Owner.Update();
        }

        // InControl's ValueFromSides: the stronger side wins, equal sides cancel.
        private static float FromSides(float negative, float positive)
        {
            float n = Math.Abs(negative);
            float p = Math.Abs(positive);
            if (Math.Abs(n - p) < 1e-6f)
            {
                return 0f;
            }
            return n > p ? -n : p;
        }

        internal void UpdateAxes()
        {
            bool m1, m2, m3, m4;
            float nx = m_NegativeX.CurrentValue(out m1);
            float px = m_PositiveX.CurrentValue(out m2);
            float ny = m_NegativeY.CurrentValue(out m3);
            float py = m_PositiveY.CurrentValue(out m4);
            Commit(FromSides(nx, px), FromSides(ny, py), m1 || m2 || m3 || m4);
        }
    }

    public class BindingListenOptions
    {
        public bool IncludeUnknownControllers { get; set; }
        public bool IncludeMouseButtons { get; set; }
        public bool IncludeMouseScrollWheel { get; set; }
        public bool IncludeModifiersAsFirstClassKeys { get; set; }
        public uint MaxAllowedBindings { get; set; }
        public bool UnsetDuplicateBindingsOnSet { get; set; }
    }

    public abstract class PlayerActionSet
    {
        private readonly List<PlayerAction> m_Actions = new List<PlayerAction>();
        private readonly List<PlayerTwoAxisAction> m_TwoAxisActions = new List<PlayerTwoAxisAction>();
        private int m_UpdatedFrame = int.MinValue;
        private BindingSourceType m_LastInputType;

        public BindingListenOptions ListenOptions { get; set; } = new BindingListenOptions();

        public ReadOnlyCollection<PlayerAction> Actions
        {
            get { return m_Actions.AsReadOnly(); }
        }

        public BindingSourceType LastInputType
        {
            get { Update(); return m_LastInputType; }
            internal set { m_LastInputType = value; }
        }

        internal void Add(PlayerAction action)
        {
            m_Actions.Add(action);
        }

        public PlayerAction CreatePlayerAction(string name)
        {
            return new PlayerAction(name, this);
        }

        public PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
        {
            PlayerTwoAxisAction action = new PlayerTwoAxisAction(this, negativeXAction, positiveXAction, negativeYAction, positiveYAction);
            m_TwoAxisActions.Add(action);
            return action;
        }

        // InControl's InputManager updates every set once a frame; here a set brings itself up to
        // date the first time it is read in a new frame (Time.frameCount).
        public void Update()
        {
            int frame = Time.frameCount;
            if (frame == m_UpdatedFrame)
            {
                return;
            }
            m_UpdatedFrame = frame;
            foreach (PlayerAction action in m_Actions)
            {
                action.UpdateBindings();
            }
            foreach (PlayerTwoAxisAction action in m_TwoAxisActions)
            {
                action.UpdateAxes();
            }
        }

        // One line per action: its name, then its bindings, tab-separated.
        public string Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (PlayerAction action in m_Actions)
            {
                sb.Append(action.Name.Replace("\t", " ").Replace("\n", " "));
                foreach (BindingSource binding in action.Bindings)
                {
                    sb.Append('\t').Append(binding.Save());
                }
                sb.Append('\n');
            }
            return sb.ToString();
        }

        // Actions named in the data get exactly the saved bindings; others keep theirs.
        public void Load(string data)
        {
            if (data == null)
            {
                return;
            }
            foreach (string line in data.Split('\n'))
            {
                string[] parts = line.Split('\t');
                PlayerAction action = m_Actions.Find(a => a.Name == parts[0]);
                if (action == null)
                {
                    continue;
                }
                action.ClearBindings();
                for (int i = 1; i < parts.Length; i++)
                {
                    action.AddBinding(BindingSource.Load(parts[i]));
                }
            }
        }
    }
}
