/*
 * Bundles a font, size, line spacing, color and Unity style, found by Name through
 * FontManager.GetFont.
 */
using UnityEngine;

namespace Lib.Ui.Fnt
{
    public class FontStyle : MonoBehaviour
    {
        public string Name;
        public Font Font;
        public int FontSize;
        public float LineSpacing;
        public FontColor Color;
        public UnityEngine.FontStyle Style;
    }
}
