/*
 * Wraps an orthographic camera for the map. Visible width and height come from orthographicSize,
 * which is half the visible height, and the aspect ratio. The zoom setters clamp to the Min and
 * Max sizes that Map assigns. Every move goes through Shift, which can clamp the center to keep
 * the view inside MinBorder and MaxBorder and then raises MoveAction with the actual delta and the
 * new position.
 */
using System;
using Core;
using Lib.Vis;
using UnityEngine;

namespace App.Map
{
    public class MapCamera : MonoBehaviourGod
    {
        public Camera mapCamera;

        public Action<Vector3, Vector3> MoveAction;

        public float Width
        {
            // For orthographicSize 5 and aspect 1.6, the width is 16.
            get { return this.mapCamera.orthographicSize*2.0f*this.mapCamera.aspect; }
        }

        public float Height
        {
            get { return this.mapCamera.orthographicSize*2.0f; }
        }

        public Vector2 Size
        {
            get { return new Vector2(this.Width, this.Height); }
        }

        public Rectangle2 Rect
        {
            get { return new Rectangle2((Vector2)this.Position, this.Size); }
        }

        public float MaxWidth {get; set;}
        public float MinWidth {get; set;}
        public float MaxHeight {get; set;}
        public float MinHeight {get; set;}
        public Vector2 MaxBorder {get; set;}
        public Vector2 MinBorder {get; set;}

        public Vector3 Position
        {
            get { return this.transform.position; }
        }

        /// <summary>
        /// Grows the size by bySize and leaves the position as the camera rectangle gives it.
        /// </summary>
        public Rectangle2 ExtendedRect(Vector2 bySize)
        {
            var res = this.Rect;
            var size = res.Size;
            size.x += bySize.x;
            size.y += bySize.y;
            res.Size = size;
            return res;
        }

        public Vector3 ScreenToWorld(Vector2 pos)
        {
            return this.mapCamera.ScreenToWorldPoint(pos);
        }

        /// <summary>
        /// Subtracting the screen origin's world point cancels the camera translation, leaving a
        /// world-space vector for a screen delta.
        /// </summary>
        public Vector3 ScreenToWorldDir(Vector2 screenVec)
        {
        	return ScreenToWorld(new Vector3(screenVec.x, screenVec.y, 0)) - ScreenToWorld(new Vector3(0, 0, 0));
        }

        /// <summary>
        /// Converts a width to orthographic size; width 30 at aspect 1.5 gives size 10.
        /// </summary>
        public void SetWidth(float width, bool clamp = true)
        {
            var aspect = mapCamera.aspect;
            var w = clamp ? this.ClampWidth(width) : width;
            this.mapCamera.orthographicSize = w / aspect * 0.5f;
        }

        public void SetHeight(float height, bool clamp = true)
        {
            var h = clamp ? this.ClampHeight(height) : height;
            this.mapCamera.orthographicSize = h*0.5f;
        }

        /// <summary>
        /// Z of dir is dropped. The delta is measured after clamping, so listeners see the real
        /// movement, which is zero when the view is pinned at a border.
        /// </summary>
        public void Shift(Vector2 dir, bool clamp = true)
        {
            var old = this.transform.position;
            this.transform.position += new Vector3(dir.x, dir.y, 0.0f);

            if(clamp)
                this.ClampPosition();

            var newPos = this.transform.position;
            var deltaPosition = newPos - old;
            if (this.MoveAction != null)
                this.MoveAction(deltaPosition, newPos);
        }

        /// <summary>
        /// Only X and Y move; Z is kept.
        /// </summary>
        public void SetPosition(Vector2 position)
        {
            var dx = position.x - this.Position.x;
            var dy = position.y - this.Position.y;
            this.Shift(new Vector3(dx, dy, 0.0f), clamp: true);
        }

        private float ClampWidth(float width)
        {
            return Mathf.Min(Math.Max(width, this.MinWidth), this.MaxWidth);
        }

        private float ClampHeight(float height)
        {
            return Mathf.Min(Math.Max(height, this.MinHeight), this.MaxHeight);
        }

        /// <summary>
        /// Keeps the center at least half a view from each border. When the view is wider than the
        /// borders, the max-side step runs last and wins; borders 0 and 10 with width 20 give x =
        /// 0.
        /// </summary>
        private void ClampPosition()
        {
            var x = this.transform.position.x;
            var y = this.transform.position.y;

            x = Mathf.Max(this.MinBorder.x + this.Width*0.5f, x);
            x = Mathf.Min(this.MaxBorder.x - this.Width*0.5f, x);
            y = Mathf.Max(this.MinBorder.y + this.Height*0.5f, y);
            y = Mathf.Min(this.MaxBorder.y - this.Height*0.5f, y);
            this.transform.position = new Vector3(x, y, this.transform.position.z);

        }
    }
}
