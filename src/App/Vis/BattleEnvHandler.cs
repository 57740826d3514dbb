/*
 * Turns single-finger touch input into horizontal camera panning with fling inertia, and pinch
 * input into zoom. The first finger down is tracked by its id. Its screen positions and timestamps
 * are buffered while it drags, and each drag step shifts the camera at once. On release, the last
 * samples give a direction and speed that Update keeps applying with decay. Zoom is ignored over
 * UI, when disabled, or while cut scene activities run.
 */
namespace App.Vis
{
    using Lib.Act;
    using Lib.Vis;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// This class receives touch input and handles the 2D BattleWindow (camera).
    /// </summary>
    public class BattleEnvHandler
    {
        /// <summary>
        /// Pos and Time are parallel lists with one sample per index; OnTouchDown and OnTouchMove
        /// fill them and OnTouchUp clears them.
        /// </summary>
        public class MoveBuffer
        {
            public List<Vector2> Pos = new List<Vector2>();
            public List<float> Time = new List<float>();

            public float touchStartTime;
            public float touchDistance;
            public Vector2 touchStartPos;
            public Vector2 touchEndPos;
        }

        #region Public Fields

        
        private ICamera camera;
        private ActivityManager cutSceneActivity;

        #endregion Public Fields

        #region Private Fields

        /// <summary>
        /// -1 means no finger is tracked; while one is tracked, touches with other ids are ignored
        /// until it is released.
        /// </summary>
        private int fingerId = -1;

        public bool CanZoom;
        public bool CanSwipe;

        private MoveBuffer moveBuffer;

        #endregion Private Fields

        #region Constructors

        public BattleEnvHandler(ICamera camera, bool canSwipe, bool canZoom, ActivityManager cutSceneActivity)
        {
            this.camera = camera;
            this.CanZoom = canZoom;
            this.CanSwipe = canSwipe;
            this.cutSceneActivity = cutSceneActivity;
            moveBuffer = new MoveBuffer();
        }

        #endregion Constructors

        #region Public Properties

        public Vector3 cameraDir { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Only the tracked finger's release counts. Direction comes from the last two samples.
        /// Speed comes from the world distance between the release point and the sample up to five
        /// back, divided by the elapsed time and by 20, and is capped at 2. For example, 3 units in
        /// 0.5 s gives 6/20 = 0.3.
        /// </summary>
        public void OnTouchUp(Vector2 pos, int id)
        {
            if (this.fingerId == id && moveBuffer.Pos.Count > 0)
            {
                fingerId = -1;
                moveBuffer.touchEndPos = pos;

                Vector2 dir = Vector3.zero;
                Vector2 vel = Vector2.zero;
                if (moveBuffer.Pos.Count > 1)
                {
                    dir = moveBuffer.Pos[moveBuffer.Pos.Count - 1] - moveBuffer.Pos[moveBuffer.Pos.Count - 2];

                    int firstSample = Math.Max(0, moveBuffer.Pos.Count - 5);

                    Vector3 releaseWorldPos = camera.Main.ScreenToWorldPoint(pos);
                    Vector3 sampleWorldPos = camera.Main.ScreenToWorldPoint(moveBuffer.Pos[firstSample]);

                    vel.x = Mathf.Abs(sampleWorldPos.x - releaseWorldPos.x)/(Time.time - moveBuffer.Time[firstSample]);
                    vel.y = Mathf.Abs(sampleWorldPos.y - releaseWorldPos.y)/(Time.time - moveBuffer.Time[firstSample]);
                    vel /= 20.0f;

                    vel.x = Math.Min(2.0f, vel.x);
                    vel.y = Math.Min(2.0f, vel.y);
                }
                // Only horizontal fling is kept; with a single sample both direction and speed
                // stay zero, so there is no fling.
                dir.y = 0;
                cameraDir = -dir.normalized;
                cameraSpeed = vel.x;
                vel = Vector2.zero;
              

                this.moveBuffer.Time.Clear();
                this.moveBuffer.Pos.Clear();
            }
        }

        public float cameraSpeed = 0.0f;

        /// <summary>
        /// Applies the fling each frame and shrinks the speed by 0.8, for example 0.3, 0.24, 0.192.
        /// </summary>
        public void Update()
        {
            if (cameraSpeed > 0.0f)
            {
                camera.Shift(cameraDir * cameraSpeed, true);
                cameraSpeed = cameraSpeed * 0.8f;
            }
        }

        /// <summary>
        /// Starts a new buffer with the press as the first sample.
        /// </summary>
        public void OnTouchDown(Vector2 pos, int id)
        {
            if (this.fingerId == -1)
            {
                this.fingerId = id;

                moveBuffer.touchDistance = 0;
                moveBuffer.touchStartTime = Time.time;
                moveBuffer.touchStartPos = pos;
                moveBuffer.Pos.Add(pos);
                moveBuffer.Time.Add(Time.time);
            }
        }

        public void OnTouchMove(Vector2 pos, Vector2 dir, int id)
        {
            // Moves over UI or with swiping disabled record no sample and do not move the camera.
            if (fingerId == id)
            {
                if (Lib.Vis.Utils.IsPointerOverUIObject() == true)
                {
                    return;
                }
                if (this.CanSwipe == false)
                {
                    return;
                }

                moveBuffer.Pos.Add(pos);
                moveBuffer.Time.Add(Time.time);

                // Vertical drag is dropped; the camera shifts by the negated world delta, so the
                // scene follows the finger.
                dir.y = 0.0f;
                moveBuffer.touchDistance += dir.magnitude;

                var delta = camera.ScreenToWorldDir(dir);
                camera.Shift(-delta, true);
            }
        }

        public void OnZoom(float delta, Vector2 center)
        {
            if (Lib.Vis.Utils.IsPointerOverUIObject() == true)
            {
                return;
            }
            if (this.CanZoom == false)
            {
                return;
            }

            if (this.cutSceneActivity != null &&
                this.cutSceneActivity.Activities.Count > 0)
            {
                return;
            }

            // Scales raw pinch deltas down; 50 becomes 0.5.
            delta *= 0.01f;
            camera.ZoomBy(delta, true);
        }

        #endregion Public Methods
    }

}
