// Stand-in for Unity's UI (UnityEngine.UI): the text, image and slider data that the scripts set and the
// host prints; nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public int fontSize = 14;
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    /// <summary>The default range, 0 to 1.</summary>
    public class Slider : Behaviour
    {
        private float current;

        public float value
        {
            get { return current; }
            set { current = Math.Clamp(value, 0, 1); }
        }
    }
}
