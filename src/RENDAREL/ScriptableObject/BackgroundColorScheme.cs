/*
 * Colour scheme asset: the camera background colour plus the palette from which
 * BackgroundController picks line colours.
 */
using UnityEngine;

namespace RENDAREL.ScriptableObject
{
    [CreateAssetMenu(fileName = "ColorScheme", menuName = "LD47/Color Scheme", order = 1)]
    public class BackgroundColorScheme : UnityEngine.ScriptableObject
    {
        public Color BackgroundColor;
        public Color[] elementColors;
    }
}
