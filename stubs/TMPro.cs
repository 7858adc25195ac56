// Stand-in for TextMeshPro (TMPro): holds text and color, and prints "OBJECT: TEXT" at each change
// of text, in place of drawing it.
using System;
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Component
    {
        public Color color;
        string shown = "";

        public string text
        {
            get => shown;
            set
            {
                if (value != shown) Console.WriteLine(gameObject.name + ": " + value);
                shown = value;
            }
        }
    }
}
