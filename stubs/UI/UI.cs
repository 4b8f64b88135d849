// Stand-in for Unity's UI package (UnityEngine.UI), UnityEngine.Events and UnityEngine.EventSystems.
// It does no rendering or sound: widgets hold their values, and a click is Button.onClick.Invoke().
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject;

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite pressedSprite;
        public Sprite selectedSprite;
        public Sprite disabledSprite;
    }

    public class Selectable : Behaviour
    {
        public Graphic targetGraphic;
        public SpriteState spriteState;
        public bool interactable = true;

        public void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();

        internal override void AfterClone()
        {
            onClick = new UnityEvent();
        }
    }

    /// <summary>Setting isOn to a new value invokes onValueChanged, as a click on the toggle does.</summary>
    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        private bool on;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    /// <summary>Setting value to a new index invokes onValueChanged, as a choice in the list does.</summary>
    public class Dropdown : Selectable
    {
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        private int index;
        public List<string> options = new List<string>();
        /// <summary>
        /// A plain string here, whereas Unity's Dropdown.captionText is a Text component.
        /// </summary>
        public string captionText;

        public void ClearOptions()
        {
            options.Clear();
        }

        public void AddOptions(List<string> added)
        {
            options.AddRange(added);
        }

        public int value
        {
            get { return index; }
            // Unity's Dropdown setter clamps the index to the option range and refreshes the
            // caption itself. This one stores any index and leaves captionText unchanged until
            // RefreshShownValue is called.
            set
            {
                if (index != value)
                {
                    index = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void RefreshShownValue()
        {
            captionText = value >= 0 && value < options.Count ? options[value] : string.Empty;
        }
    }
}
