/*
 * One textbox message: the text, plus the width and height that Textbox applies to its
 * RectTransform.
 */
using UnityEngine;

namespace RENDAREL.ScriptableObject
{
    [CreateAssetMenu(fileName = "Item", menuName = "LD47/Text Element", order = 1)]
    public class TextElement : UnityEngine.ScriptableObject
    {
        public int textboxWidth;
        public int textboxheight;
        public string text = "-Text-";
    }
}
