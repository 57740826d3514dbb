/*
 * Holds the list of styles that FontManager searches by name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lib.Ui.Fnt
{
    public class FontDb : MonoBehaviour
    {
        public List<FontStyle> Styles;
    }
}
