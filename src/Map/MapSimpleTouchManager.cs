/*
 * Turns mouse or touch input into three callbacks keyed by a pointer id: down, up and move. Update
 * polls touch on iOS and Android builds and the mouse on standalone and editor builds, and the
 * Conditional attributes drop the other call at compile time. Down records the pointer as held and
 * stores its position, and move compares against that stored position. Up forgets the pointer, so
 * a pointer only produces moves between its down and up.
 */
namespace Map
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using UnityEngine;

    public class MapSimpleTouchManager : MonoBehaviour, ISimpleTouchManager
    {
        /// <summary>
        /// Only button 0, the left mouse button, is polled.
        /// </summary>
        private const int MOUSE_BUTTONS = 1;

        private Vector2 lastPos;
        private Dictionary<int, bool> mouseButtonsDown = new Dictionary<int, bool>();
        /// <summary>
        /// Per pointer id, holds the down position or the position that last triggered a move
        /// callback.
        /// </summary>
        private Dictionary<int, Vector2> lastMousePositions = new Dictionary<int, Vector2>();

        public Action<int, Vector2> OnTouchDown { get; set; }

        public Action<int, Vector2> OnTouchUp { get; set; }

        public Action<int, Vector2> OnTouchMove { get; set; }

        private void TouchDown(int id, Vector2 position)
        {
            this.mouseButtonsDown[id] = true;
            this.lastMousePositions[id] = position;
            if (this.OnTouchDown != null)
            {
                this.OnTouchDown(id, position);
            }
        }

        private void TouchUp(int id, Vector2 position)
        {
            this.mouseButtonsDown.Remove(id);
            this.lastMousePositions.Remove(id);
            if (this.OnTouchUp != null)
            {
                this.OnTouchUp(id, position);
            }
        }

        private void TouchMove(int id, Vector2 position)
        {
            // A move fires only when the pointer has drifted more than 1 pixel from the last
            // reported position. A 0.6 pixel step is dropped and the baseline stays put, so a slow
            // drag accumulates until it passes 1.
            float diff = (this.lastMousePositions[id] - position).magnitude;
            if (diff > 1f)
            {
                this.lastMousePositions[id] = position;
                if (this.OnTouchMove != null)
                {
                    this.OnTouchMove(id, position);
                }
            }
        }

        [Conditional("UNITY_STANDALONE"), Conditional("UNITY_EDITOR")]
        private void UpdateMouseInput()
        {
            for (int i = 0; i < MOUSE_BUTTONS; ++i)
            {
                if (Input.GetMouseButtonDown(i))
                {
                    this.TouchDown(i, Input.mousePosition);
                }

                // Tested after the down check, so a press and release within one frame still
                // yields down and then up.
                if (Input.GetMouseButtonUp(i))
                {
                    this.TouchUp(i, Input.mousePosition);
                }

                // After an up the id is gone, so no move follows it. Right after a down the stored
                // position matches, so that move is filtered out.
                if (this.mouseButtonsDown.ContainsKey(i))
                {
                    this.TouchMove(i, Input.mousePosition);
                }
            }
        }


        /// <summary>
        /// Update polls touch input, compiled for iOS and Android, and mouse input, compiled for
        /// standalone and editor builds.
        /// </summary>
        public void Update()
        {
            this.UpdateTouchInput();
            this.UpdateMouseInput();
        }

        [Conditional("UNITY_IOS"), Conditional("UNITY_ANDROID")]
        public void UpdateTouchInput()
        {
            for (int i = 0; i < Input.touchCount; ++i)
            {
                // Stationary touches match no case and raise no callback.
                Touch touch = Input.touches[i];
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        this.TouchDown(touch.fingerId, touch.position);
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        this.TouchUp(touch.fingerId, touch.position);
                        break;
                    case TouchPhase.Moved:
                        this.TouchMove(touch.fingerId, touch.position);
                        break;
                }
            }
        }

        [Conditional("DEBUG_LOG")]
        private static void Log(string msg)
        {
        }
    }
}
