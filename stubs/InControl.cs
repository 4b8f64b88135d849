// Stand-in for the InControl input package (InControl): actions read the keyboard state that the host sets
// through UnityEngine.Input. Gamepad bindings are kept but no device is ever attached. No rendering or sound.
using System;
using System.Collections.Generic;
using System.Linq;

namespace InControl
{
    public enum Key
    {
        None, A, D, E, T, N, M, F, K, I, Escape, Key1, Key2, Key3, LeftArrow, RightArrow
    }

    public enum InputControlType
    {
        None, Action1, Action2, Action3, Action4, DPadUp, DPadDown, DPadLeft, DPadRight, LeftBumper, RightBumper,
        LeftStickLeft, LeftStickRight, Command
    }

    public enum BindingSourceRejectionType
    {
        None, DuplicateBindingOnAction, DuplicateBindingOnActionSet
    }

    public abstract class BindingSource
    {
        public abstract string Name { get; }
        public abstract string DeviceName { get; }

        public static bool operator ==(BindingSource a, BindingSource b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return ReferenceEquals(a, b);
            }
            return a.Name == b.Name && a.DeviceName == b.DeviceName;
        }

        public static bool operator !=(BindingSource a, BindingSource b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            return o is BindingSource b && b == this;
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        internal virtual bool IsPressed
        {
            get { return false; }
        }

        internal virtual bool WasPressedBefore
        {
            get { return false; }
        }
    }

    public class KeyBindingSource : BindingSource
    {
        public Key Control;

        public KeyBindingSource(Key key)
        {
            Control = key;
        }

        public override string Name
        {
            get { return Control.ToString(); }
        }

        public override string DeviceName
        {
            get { return "Keyboard"; }
        }

        internal override bool IsPressed
        {
            get { return UnityEngine.Input.IsHeld(Name); }
        }

        internal override bool WasPressedBefore
        {
            get { return UnityEngine.Input.WasHeld(Name); }
        }
    }

    /// <summary>
    /// Device bindings keep the base IsPressed and WasPressedBefore of false, so a gamepad binding
    /// never fires an action here. In InControl it follows the control of the attached device.
    /// </summary>
    public class DeviceBindingSource : BindingSource
    {
        public InputControlType Control;

        public DeviceBindingSource(InputControlType control)
        {
            Control = control;
        }

        public override string Name
        {
            get { return Control.ToString(); }
        }

        public override string DeviceName
        {
            get { return "Controller"; }
        }
    }

    public class BindingListenOptions
    {
        public bool IncludeUnknownControllers;
        public uint MaxAllowedBindings;
        public bool UnsetDuplicateBindingsOnSet;
        public Func<PlayerAction, BindingSource, bool> OnBindingFound;
        public Action<PlayerAction, BindingSource> OnBindingAdded;
        public Action<PlayerAction, BindingSource, BindingSourceRejectionType> OnBindingRejected;
    }

    public class PlayerAction
    {
        public string Name;
        public PlayerActionSet Owner;
        internal List<BindingSource> bindings = new List<BindingSource>();
        public bool IsListeningForBinding;

        public PlayerAction(string name, PlayerActionSet owner)
        {
            Name = name;
            Owner = owner;
        }

        public void AddDefaultBinding(Key key)
        {
            bindings.Add(new KeyBindingSource(key));
        }

        public void AddDefaultBinding(InputControlType control)
        {
            bindings.Add(new DeviceBindingSource(control));
        }

        /// <summary>
        /// Only clears the flag. Nothing here listens for input or adds a binding using
        /// ListenOptions, whereas InControl's ListenForBinding captures the next input and adds it
        /// as a binding.
        /// </summary>
        public void StopListeningForBinding()
        {
            IsListeningForBinding = false;
        }

        public bool IsPressed
        {
            get { return bindings.Any(b => b.IsPressed); }
        }

        public bool WasPressed
        {
            get { return IsPressed && !bindings.Any(b => b.WasPressedBefore); }
        }

        public float Value
        {
            get { return IsPressed ? 1f : 0f; }
        }
    }

    public class PlayerOneAxisAction
    {
        private PlayerAction negative;
        private PlayerAction positive;

        internal PlayerOneAxisAction(PlayerAction negative, PlayerAction positive)
        {
            this.negative = negative;
            this.positive = positive;
        }

        /// <summary>Right minus Left: -1, 0 or 1.</summary>
        public float Value
        {
            get { return positive.Value - negative.Value; }
        }
    }

    public abstract class PlayerActionSet
    {
        public BindingListenOptions ListenOptions = new BindingListenOptions();

        protected PlayerAction CreatePlayerAction(string name)
        {
            return new PlayerAction(name, this);
        }

        protected PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negative, PlayerAction positive)
        {
            return new PlayerOneAxisAction(negative, positive);
        }
    }
}
