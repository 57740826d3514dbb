/*
 * A component holding one Color, which TextExt applies when KeepCustomColor is set.
 */
using UnityEngine;

namespace Lib.Ui.Fnt
{
    public class FontColor : MonoBehaviour
    {
        public Color Color;
    }
}
