using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;

namespace App.Map {
    /// <summary>
    /// Used to pass information from input to map
    /// </summary>
    public class MapHandler {

        Map map;
        int fingerId;
        MoveBuffer moveBuffer;

        public MapHandler(Map map) {
            this.map = map;
            moveBuffer = new MoveBuffer();
            Enabled = true;
        }

        public bool Enabled { get; set; }

        /// <summary>
        /// Called on touch up
        /// </summary>
        /// <param name="pos">finger position</param>
        /// <param name="id">finger id</param>
        public void OnTouchUp(Vector2 pos, int id) {
            // Only the finger that started the drag can end it, and only if at least one sample
            // was buffered. Any other release is ignored and leaves the buffers untouched.
            if (fingerId == id && moveBuffer.Pos.Count > 0) { // consume finger#0 and with some movement data aggregated
                fingerId = -1;
                moveBuffer.touchEndPos = pos;
                Vector2 moveOffset = Vector3.zero;
                moveOffset.y = 0;
                Vector2 moveSpeed = Vector2.zero;
                // Velocity needs two samples. With only one, direction and speed stay zero, so the
                // map does not coast.
                if (moveBuffer.Pos.Count > 1) {
                    // Coasting direction comes from the last two screen samples only.
                    moveOffset = moveBuffer.Pos.Last() - moveBuffer.Pos[moveBuffer.Pos.Count - 2];
                    // Speed is measured over at most the last five samples. For example, 12
                    // samples start at index 7 and 3 samples start at index 0.
                    int i = Math.Max(0, moveBuffer.Pos.Count - 5);
                    Vector3 wEnd = map.mapCamera.ScreenToWorld(pos);
                    Vector3 wStart = map.mapCamera.ScreenToWorld(moveBuffer.Pos[i]);
                    // Per-axis world distance per second, taken as an absolute value.
                    moveSpeed.x = Mathf.Abs(wStart.x - wEnd.x) / (Time.time - moveBuffer.Time[i]);
                    moveSpeed.y = Mathf.Abs(wStart.y - wEnd.y) / (Time.time - moveBuffer.Time[i]);
                    // Scaled down by 20, then clamped to 2 per axis. For example, 60 units/s
                    // becomes 3 and is clamped to 2.
                    moveSpeed /= 20;
                    moveSpeed.x = Math.Min(2, moveSpeed.x);
                    moveSpeed.y = Math.Min(2, moveSpeed.y);
                }
                // The camera coasts opposite to the finger's last step, and only the x speed
                // drives coasting.
                map.cameraDir = -moveOffset.normalized;
                map.cameraSpeed = moveSpeed.x;
                moveSpeed = Vector2.zero;
                // Samples are cleared so the next drag starts fresh. touchDistance is kept until
                // the next touch down, so click handlers can still read it after release.
                moveBuffer.Time.Clear();
                moveBuffer.Pos.Clear();
            }
        }

        /// <summary>
        /// Called on touch down
        /// </summary>
        /// <param name="pos">finger position</param>
        /// <param name="id">finger id</param>
        public void OnTouchDown(Vector2 pos, int id) {
            // Only one finger is tracked at a time. Extra fingers are ignored while it is held.
            if (fingerId == -1) { // consume finger#0
                fingerId = id; 
                // Reset here because the click handlers use it as the tap-versus-drag threshold.
                moveBuffer.touchDistance = 0;
                moveBuffer.touchStartTime = Time.time;
                moveBuffer.touchStartPos = pos;
                moveBuffer.Pos.Add(pos);
                moveBuffer.Time.Add(Time.time);
            }
        }

        /// <summary>
        /// Called on touch move
        /// </summary>
        /// <param name="pos">finger position</param>
        /// <param name="dir">pointer delta</param>
        /// <param name="id">finger id</param>
        public void OnTouchMove(Vector2 pos, Vector2 dir, int id) {
            if (fingerId == id) {
                // Moves over UI neither pan the map nor get buffered.
                if(Lib.Vis.Utils.IsPointerOverUIObject()) return; //ignore
                moveBuffer.Pos.Add(pos);
                moveBuffer.Time.Add(Time.time);
                moveBuffer.touchDistance += dir.magnitude;
                // The camera shifts opposite to the finger so the map appears to follow it.
                Vector3 move = map.mapCamera.ScreenToWorldDir(dir);
                map.mapCamera.Shift(-move);
            }
        }

        /// <summary>
        /// Called on double click zoom
        /// </summary>
        /// <param name="zoom">zoom speed</param>
        /// <param name="center">zoom center</param>
        public void OnZoom(float zoom, Vector2 center) {
            Vector3 wzoom = map.mapCamera.ScreenToWorld(center);
            // The zoom center as a fraction of the half extent, from -1 to 1 between the screen
            // edges.
            float relX = (wzoom.x - map.mapCamera.Position.x) / (map.mapCamera.Width * 0.5f);
            float relY = (wzoom.y - map.mapCamera.Position.y) / (map.mapCamera.Height * 0.5f);
            float oldh = map.mapCamera.Height;
            float oldw = map.mapCamera.Width;
            // A positive zoom widens the view, and the height changes along with the width.
            map.mapCamera.SetWidth(map.mapCamera.Width + zoom * 0.01f);
            float deltaH = (map.mapCamera.Height - oldh) * 0.5f;
            float deltaW = (map.mapCamera.Width - oldw) * 0.5f;
            // Shifting by the center fraction times half the size change keeps the point under the
            // zoom center fixed. For example, with the center at the right edge (relX = 1) and the
            // width growing by 2, the camera shifts left by 1.
            map.mapCamera.Shift(new Vector2(-relX * deltaW, -relY * deltaH));
        }

        /// <summary>
        /// Pos and Time are parallel lists, so the same index is the same sample.
        /// </summary>
        public class MoveBuffer {
            /// <summary>
            /// Eaten finger touch down time
            /// </summary>
            public float touchStartTime;
            /// <summary>
            /// Distance destroyed by eaten finger
            /// </summary>
            public float touchDistance;
            /// <summary>
            /// Eaten finger touch down position
            /// </summary>
            public Vector2 touchStartPos;
            /// <summary>
            /// Eaten finger last position
            /// </summary>
            public Vector2 touchEndPos;
            /// <summary>
            /// Eaten finger moves
            /// </summary>
            public List<Vector2> Pos = new List<Vector2>();
            /// <summary>
            /// Eaten finger time moves
            /// </summary>
            public List<float> Time = new List<float>();
        }

        /// <summary>
        /// The selection animation only plays when the target differs. The mission is pushed before
        /// the window opens so the window can read it.
        /// </summary>
        IEnumerator StartMissionCouroutine(MissionController fromMission, MissionController toMission) {
            if (fromMission != toMission) {
                yield return map.StartCoroutine(new ChangeCurrentMissionAnim().Play(map, fromMission, toMission));
            }
            Root.Instance.PersistentData.PushData(Ui.RCUiConfig.DataKey.SelectedMission, toMission.Mission, true);
            Root.Instance.UiManager.WindowManager.OpenWindow(Ui.RCUiConfig.Window.VersusWindow);
        }

        /// <summary>
        /// Same flow as the mission start, but it also sends a click event and passes the arena id
        /// to the arena window.
        /// </summary>
        IEnumerator StartArenaCouroutine(MissionController fromMission, MissionController toMission) {
            if (fromMission != toMission) {
                yield return map.StartCoroutine(new ChangeCurrentMissionAnim().Play(map, fromMission, toMission));
            }
            Root.Instance.PersistentData.PushData(Ui.RCUiConfig.DataKey.SelectedMission, toMission.Mission, true);
            new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.Click, toMission.Id).Send();
            App.Ui.ArenaContentController.ArenaContentControllerParams param = new App.Ui.ArenaContentController.ArenaContentControllerParams() {
                Arena = toMission.Id
            };
            Root.Instance.UiManager.WindowManager.OpenWindow(Ui.RCUiConfig.Window.ArenaWindow,param);
        }

        public void OnArenaClick(MissionController mission, bool ignorePointer = false)
        {
            if (!Enabled)
                return;

            //for closing InputBlockerWindows (like optionswindow) while the map is being transferred
            if (Lib.Vis.Utils.IsPointerOverUIObject() && !ignorePointer)
                return;

            // Locked nodes are ignored. A touch that travelled 10 or more pointer units counts as
            // a pan, not a tap.
            if (mission.Param.State != Def.MissionState.Locked && moveBuffer.touchDistance < 10)
            {
                new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.Click, mission.Id).Send();
                Root.Instance.Sound.PlaySfx("ButtonClick");
                var fromMission = map.GetSelectedMission();
                var toMission = mission;
                map.StartCoroutine(StartArenaCouroutine(fromMission, toMission));
            }
            return;
        }
        public void OnLevelClick(MissionController mission, bool ignorePointer = false) {

            if (!Enabled)
                return;

            //for closing InputBlockerWindows (like optionswindow) while the map is being transferred
            if (Lib.Vis.Utils.IsPointerOverUIObject() && !ignorePointer)
                return;

            // Same lock and tap-distance rules as arena clicks.
            if (mission.Param.State != Def.MissionState.Locked && moveBuffer.touchDistance < 10) {
                new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.Click, mission.Id).Send();
                Root.Instance.Sound.PlaySfx("ButtonClick");
                var fromMission = map.GetSelectedMission();
                var toMission = mission;
                map.StartCoroutine(StartMissionCouroutine(fromMission, toMission));
            }
        }
    }
}
