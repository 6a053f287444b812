// Stand-in for Unity's UI (UnityEngine.UI), not Unity: the controls that the scripts use. As in Unity,
// setting a value from code raises onValueChanged when it changes.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Mask : Behaviour
    {
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Behaviour
    {
        /// <summary>
        /// This is a plain field with no event; in Unity, setting isOn from code raises
        /// onValueChanged.
        /// </summary>
        public bool isOn = true;
    }

    public class ToggleGroup : Behaviour
    {
    }

    public class ScrollRect : Behaviour
    {
        public Vector2 normalizedPosition;
    }

    public class InputField : Behaviour
    {
        string current = string.Empty;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        public UnityEvent<string> onValueChange { get { return onValueChanged; } }

        public string text
        {
            get { return current; }
            set
            {
                if (current == (value ?? string.Empty)) return;
                current = value ?? string.Empty;
                onValueChanged.Invoke(current);
            }
        }
    }

    public class Slider : Behaviour
    {
        float current;
        public float minValue;
        public float maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get { return current; }
            set
            {
                float v = Math.Max(minValue, Math.Min(maxValue, value));
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        int current;
        public List<OptionData> options = new List<OptionData>();

        // clamped to the options, as Unity does
        public int value
        {
            get { return current; }
            // Nothing is raised here; in Unity, setting value raises onValueChanged when it
            // changes.
            set { current = Math.Max(0, Math.Min(options.Count - 1, value)); }
        }
    }
}
