// Stand-in for Unity's UI package (not Unity itself): just the members the game's scripts call.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class InputField : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color;
    }

    public class Dropdown : Component
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
        public Text captionText;

        /// <summary>
        /// Like choosing option input in the list, without raising the change event: the caption shows it.
        /// </summary>
        public void SetValueWithoutNotify(int input)
        {
            captionText.text = options[input].text;
        }
    }
}
