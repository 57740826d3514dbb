/*
 * Turns Unity touch input into raw down, up and move callbacks, and into two gestures: a
 * one-finger pan and a two-finger pinch zoom. Update must be called once per frame. It reads each
 * touch's phase, keeps each finger's last position to compute its move vector, and forwards to
 * TouchDown, TouchUp and TouchMove. These keep at most one gesture of each kind in Gestures,
 * creating them on a finger down and dropping them once their tracked fingers lift.
 */
using System;
using System.Collections.Generic;
using Core;
using UnityEngine;

namespace App.Vis {

    public class TouchManager {
        /// <summary>
        /// Active gestures, at most one TouchMoveGesture and one TouchZoomGesture, always looked up
        /// by exact type.
        /// </summary>
        List<Gesture> Gestures { get; set; }

        /// <summary>
        /// When false, Update returns at once, so no callbacks fire and lastPositions is not
        /// updated.
        /// </summary>
        public bool Enabled { get; set ;}
        public TouchManager() {
            this.Gestures = new List<Gesture>();
            this.Enabled = true;
        }

        /// <summary>
        /// Base methods do nothing. RemoveTouch returning true tells TouchUp to drop the gesture,
        /// and UpdateTouch returning true tells TouchMove to fire that gesture's callback.
        /// </summary>
        public class Gesture {
            public virtual void AddTouch(Vector3 pos, int id) {}
            public virtual bool RemoveTouch(Vector3 pos, int id) { return false; }
            public virtual bool UpdateTouch(Vector3 pos, Vector3 dir, int id) { return false; }
        }

        /// <summary>
        /// Pans with the single finger stored in touchId when the gesture is created; the base
        /// AddTouch is kept, so later fingers do not change it.
        /// </summary>
        public class TouchMoveGesture : Gesture {
            public int touchId;
            /// <summary>
            /// Reports done only for its own finger, so lifting any other finger keeps the pan
            /// alive.
            /// </summary>
            public override bool RemoveTouch(Vector3 pos, int id) {
                return id == touchId;
            }
            public override bool UpdateTouch(Vector3 pos, Vector3 dir, int id) {
                return touchId == id;
            }
        }

        /// <summary>
        /// Two finger slots, with -1 meaning empty; lastTouchPos and prevTouchPos are each finger's
        /// newest and previous positions, used to compare finger spacing between moves.
        /// </summary>
        public class TouchZoomGesture : Gesture {
            public int touchId1 = -1;
            public int touchId2 = -1;
            public Vector2 touchDownPos1;
            public Vector2 touchDownPos2;
            public Vector2 lastTouchPos1;
            public Vector2 lastTouchPos2;
            public Vector2 prevTouchPos1;
            public Vector2 prevTouchPos2;
            public float delta;
            /// <summary>
            /// Fills the first empty slot and seeds all three positions with the touch point, so
            /// the first move measures from there; a third finger while both slots are taken is
            /// ignored.
            /// </summary>
            public override void AddTouch(Vector3 pos, int id) {
                if(touchId1 == -1) {
                    touchId1 = id;
                    this.touchDownPos1 = pos;
                    this.lastTouchPos1 = pos;
                    this.prevTouchPos1 = pos;
                } else if(touchId2 == -1) {
                    touchId2 = id;
                    this.touchDownPos2 = pos;
                    this.lastTouchPos2 = pos;
                    this.prevTouchPos2 = pos;
                }
            }
            /// <summary>
            /// Clears the lifted finger's slot and reports done only when both slots are empty; an
            /// unknown id changes nothing.
            /// </summary>
            public override bool RemoveTouch(Vector3 pos, int id) {
                if(touchId1 == id) {
                    touchId1 = -1;
                } else if(touchId2 == id) {
                    touchId2 = -1;
                }
                return touchId1 == -1 && touchId2 == -1;
            }
            /// <summary>
            /// Shifts last into prev for the moving finger only; returns true only while both slots
            /// hold a finger, so a lone finger never zooms.
            /// </summary>
            public override bool UpdateTouch(Vector3 pos, Vector3 dir, int id) {
                if(id == touchId1) {
                    prevTouchPos1 = lastTouchPos1;
                    lastTouchPos1 = pos;
                } else if(id == touchId2) {
                    prevTouchPos2 = lastTouchPos2;
                    lastTouchPos2 = pos;
                }
                return touchId1 != -1 && touchId2 != -1;
            }
        }

        /// <summary>
        /// Optional callbacks, each checked for null before it is invoked.
        /// </summary>
        public Action<Vector2, int>                 TouchDownAction;
        public Action<Vector2, int>                 TouchUpAction;
        public Action<Vector2, Vector2, int>        TouchMoveAction;
        public Action<Vector2, Vector2, int>        MoveGestureAction;
        public Action<float, Vector2>               ZoomGestureAction;
        /// <summary>
        /// Last screen position per finger id, from which each move's delta is derived.
        /// </summary>
        Dictionary<int, Vector2> lastPositions = new Dictionary<int, Vector2>();

        public void Update() {
            if (!this.Enabled) return;
            for (int i = 0; i < Input.touchCount; i++) {
                Touch t = Input.touches[i];
                switch(t.phase) {
                    case TouchPhase.Began:
                        TouchDown(t.position, t.fingerId);
                        // A finger id may still be recorded if it lifted while disabled, so the
                        // entry is overwritten.
                        lastPositions[t.fingerId] = t.position;
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        TouchUp(t.position, t.fingerId);
                        lastPositions.Remove(t.fingerId);
                        break;
                    case TouchPhase.Moved:
                        // A finger with no Began seen, e.g. one already down when Enabled became
                        // true, starts from its current position. Pan is allowed only with exactly
                        // one finger on screen.
                        Vector2 last;
                        if (!lastPositions.TryGetValue(t.fingerId, out last)) last = t.position;
                        // Example: a finger at (100,200) last frame and (110,195) now gives a
                        // delta of (10,-5).
                        TouchMove(t.position, t.position - last, t.fingerId, Input.touchCount == 1);
                        lastPositions[t.fingerId] = t.position;
                        break;
                }
            }
        }

        void TouchDown(Vector3 pos, int id) {
            if(this.TouchDownAction != null) {
                TouchDownAction(pos, id);
            }
            // A new pan gesture takes this finger as its own; an existing one keeps its finger.
            TouchMoveGesture move = Gestures.Find(x => x.GetType() == typeof(TouchMoveGesture)) as TouchMoveGesture;
            if(Gestures.Find(x => x.GetType() == typeof(TouchMoveGesture)) == null) {
                Gestures.Add(new TouchMoveGesture() { touchId = id } );
            } else {
                move.AddTouch(pos, id);
            }
            // The first finger down creates the zoom gesture in slot 1, and the second fills slot
            // 2.
            TouchZoomGesture zoom = Gestures.Find(x => x.GetType() == typeof(TouchZoomGesture)) as TouchZoomGesture;
            if (zoom == null) {
                TouchZoomGesture g = new TouchZoomGesture();
                g.AddTouch(pos, id);
                Gestures.Add(g);
            } else {
                zoom.AddTouch(pos, id);
            }
        }

        void TouchUp(Vector3 pos, int id) {
            if(this.TouchUpAction != null) {
                TouchUpAction(pos, id);
            }
            // Iterates a copy because gestures are removed from Gestures inside the loop, and
            // changing a List while enumerating it throws.
            List<Gesture> gs = new List<Gesture>(Gestures);
            foreach(Gesture g in gs) {
                if(g.RemoveTouch(pos, id)) {
                    Gestures.Remove(g);
                }
            }
        }

        void TouchMove(Vector3 pos, Vector3 dir, int id, bool canMove = true) {
            if(this.TouchMoveAction != null) {
                TouchMoveAction(pos, dir, id);
            }
            // canMove is false while several fingers are down, so a pinch does not also pan; the
            // raw TouchMoveAction still fires.
            if(canMove) {
                TouchMoveGesture move = Gestures.Find(x => x.GetType() == typeof(TouchMoveGesture)) as TouchMoveGesture;
                if (move != null) {
                    if(move.UpdateTouch(pos, dir, id)) {
                        if(this.MoveGestureAction != null) {
                            MoveGestureAction(pos, dir, id);
                        }
                    }
                }
            }
            TouchZoomGesture zoom = Gestures.Find(x => x.GetType() == typeof(TouchZoomGesture)) as TouchZoomGesture;
            if (zoom != null) {
                if (zoom.touchId1 == id || zoom.touchId2 == id) {
                    if (zoom.UpdateTouch(pos, dir, id)) {
                        // Delta is the change in finger spacing since the previous move, centred
                        // on the midpoint of the two latest positions; e.g. spacing going from 100
                        // to 120 gives 20.
                        Zoom(
                            (zoom.lastTouchPos1 - zoom.lastTouchPos2).magnitude - (zoom.prevTouchPos1 - zoom.prevTouchPos2).magnitude,
                            zoom.lastTouchPos1 + (zoom.lastTouchPos2 - zoom.lastTouchPos1) * 0.5f
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Negates the delta, so spreading the fingers yields a negative value and pinching them a
        /// positive one.
        /// </summary>
        void Zoom(float delta, Vector2 center) {
            if(this.ZoomGestureAction != null) {
                ZoomGestureAction(-delta, center);
            }
        }
    }
}
