/*
 * Makes one map arena react to taps. Awake caches the CircleCollider2D, SetActive sets whether the
 * arena is open, and OnMouseDown and OnMouseUp turn a short press into a click: an open arena
 * sends a click event and opens the arena window for its Name, while a closed one shows a locked
 * message naming the MissionRequirement mission.
 */
using UnityEngine;
using App.Db;
using App.Net.Api;
using App.Ui;
using Lib.Ui.Evt;
using Lib.Vis;

namespace App.Map {
    public class Arena : MonoBehaviour {
        public const string FIRST_ARENA = "ep01_arena01";

        [SerializeField]
        private string Name;
        public string Id { get { return Name; } }
        [SerializeField]
        private SpriteRenderer arenaSprRen;
        [SerializeField]
        private SpriteRenderer areanaBtnSprRen;
        [SerializeField]
        private Material grayScaleMat;

        public string MissionRequirement;
        CircleCollider2D ccollider;
        Vector3 mousePressPos;

        /// <summary>
        /// Stays false until SetActive(true), so taps show the locked message by default.
        /// </summary>
        bool isArenaOpened = false;

        void Awake() {
            ccollider = GetComponent<CircleCollider2D>();
        }

        public void SetActive(bool active) {
            isArenaOpened = active;
        }

        void OnMouseDown() {
            mousePressPos = Input.mousePosition;
        }

        void OnMouseUp() {
            // Releases over a UI element are ignored so the map does not react beneath overlays.
            if (Lib.Vis.Utils.IsPointerOverUIObject())
                return;
            var mouseDelta = mousePressPos - Input.mousePosition;
            // Compares the squared distance with 100 to avoid a square root: a 6 by 8 pixel drag
            // gives exactly 100 and is ignored, while 6 by 7 gives 85 and counts.
            if (mouseDelta.sqrMagnitude < 10 * 10) {
                if (isArenaOpened) {
                    new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.Click, Name).Send();
                    var parm = new ArenaContentController.ArenaContentControllerParams() {
                        Arena = Name
                    };
                    Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.ArenaWindow, parm);
                }
                else {
                    var arena = Root.Instance.Text.GetText("STR_LANDING_ARENA");
                    var missionName = TextUtils.GetMissionName(Root.Instance.Session.User.Data.Missions[MissionRequirement]);
                    var message = Root.Instance.Text.GetText("STR_BUILDING_LOCKED_MISSION", "mission", missionName, "building", arena);
                    UiMessageBox.OpenMessage(string.Empty, message, null);
                }
            }
        }

        void StartPvp() {
            Root.Instance.UiManager.ShowNetActionLoading(false);
            Root.Instance.Session.User.Actions.GetPvpCandidate(Name, false, OnGetPvpCandidate);
        }

        void OnGetPvpCandidate(GetPvpCandidateResponse resp) {
        }
    }
}
