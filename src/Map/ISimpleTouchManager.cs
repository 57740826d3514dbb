/*
 * Exposes settable touch down, up and move callbacks, each receiving an int and a Vector2.
 */
using System;
using UnityEngine;

namespace Map
{
    public interface ISimpleTouchManager
    {
        Action< int, Vector2 > OnTouchDown { get; set; }
        Action< int, Vector2 > OnTouchUp { get; set; }
        Action< int, Vector2 > OnTouchMove { get; set; }
    }
}
