// Stand-in for Unity's UI module (UnityEngine.UI): plain components holding what the scripts set.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Slider : Component { }
}
