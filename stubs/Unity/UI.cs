// Stand-in for Unity's UI (UnityEngine.UI): Text, Image, Button, Dropdown, Slider.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// A plain field, not clamped to a range as Unity's Slider value is.
        /// </summary>
        public float value;
    }

    public class Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
        public int value;

        public void ClearOptions() => options.Clear();

        public void AddOptions(List<string> texts) => options.AddRange(texts.Select(t => new OptionData { text = t }));
    }
}
