// A stand-in for the Unity engine's UnityEngine.UI, written for src/PlayButton_Coroutine.cs, with
// only the members that the script and the example call.
using System;

namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.black;

        /// <summary>The object's transform, which becomes a RectTransform when first asked for, as every UI element has one.</summary>
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
    }

    public class Slider : MonoBehaviour
    {
        float current;

        public float minValue = 0, maxValue = 1;

        /// <summary>Kept within minValue..maxValue.</summary>
        public float value
        {
            get => current;
            set => current = Math.Clamp(value, minValue, maxValue);
        }
    }

    public class Scrollbar : MonoBehaviour
    {
        public float value;
    }

    public class Image : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1);
    }
}
