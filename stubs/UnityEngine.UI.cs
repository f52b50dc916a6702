// Stand-in for the Unity engine's UI module (not Unity's code): the graphics and controls the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call)
            {
                listeners.Add(call);
            }

            public void Invoke()
            {
                foreach (Action call in listeners) call();
            }
        }
    }

    public class Scrollbar : Behaviour
    {
        float current;

        public float value
        {
            get => current;
            // Setting the value only stores it, clamped to 0..1; Unity's Scrollbar also moves its
            // handle and invokes onValueChanged.
            set => current = Math.Clamp(value, 0f, 1f);
        }
    }
}
