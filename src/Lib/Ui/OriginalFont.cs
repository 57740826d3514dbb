/*
 * A plain data holder pairing a font name with a material name.
 */
using UnityEngine;

namespace Lib.Ui {
    public class OriginalFont {
        public string FontName;
        public string MaterialName;
    }
}
