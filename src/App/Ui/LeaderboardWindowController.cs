/*
 * Builds and drives the arena leaderboard window. Load creates one league per league definition,
 * reverses them so the last definition comes first in the view, and starts a coroutine that fills
 * the player's own league, sends the loaded event, feeds the status panel and jumps the scroll to
 * the player's row. Scrolling turns an item's or league's local position into a normalized
 * ScrollRect offset, applied at once or eased over time. The leagues list and currentLeagueIndex
 * are set by Load and read by every later lookup, so Load must run first. While open, the window
 * brings the HUD in front of it and hides itself behind other full-screen windows.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

using App.Net.Api;
using App.Db;
using App.Usr;

using Lib.Ui;
using Lib.Vis;
using Lib.Ui.Evt;
using Lib.Ui.Comp;
using Lib.Anal;
using App.Vis;

using Event=Lib.Ui.Evt.Event;
using Utils=Lib.Vis.Utils;
using App.Usr.Data;

namespace App.Ui
{
    public class LeaderboardWindowController : WindowController, ILeagueScrollable
    {
        public class ArenaContentControllerParams
        {
            public GetLeaderboardResponse GetLeaderboardResponse;
        }

        [SerializeField]
        private LeaderboardPlayerStatusController playerStatusController = null;

        [SerializeField]
        private LeaderboardWindowView view = null;

        [SerializeField]
        private GameObject leaguePrefab = null;

        /// <summary>
        /// Stored in reverse definition order after Load; CurrentPlayerLeague maps a definition
        /// index back into it.
        /// </summary>
        private List<LeagueController> leagues;
        private MainHudView.Panels[] activeHudPanels;

        private string arena;
        /// <summary>
        /// Index in definition order, not in the reversed leagues list.
        /// </summary>
        private int currentLeagueIndex;

        ArenaContentControllerParams param;

        /// <summary>
        /// Init the specified param.
        /// </summary>
        /// <param name="param">Parameter.</param>
        public override void Init(object param)
        {
            DestroyOnSceneLoad = false;

            // A param of another type becomes null here, and DoAsyncLoadCoroutines reads
            // param.GetLeaderboardResponse, so callers pass an ArenaContentControllerParams, whose
            // response may be null to make the league fetch its own data.
            this.param = param as ArenaContentControllerParams;

            /* Initialize arena data. */
            this.arena = "arena"; // The 'arena' key

            // The timing covers Load plus the part of DoAsyncLoadCoroutines that StartCoroutine
            // runs before its first yield; when a response is passed there is no yield, so
            // filling, status setup and scrolling are all included.
            float start = Time.realtimeSinceStartup;

            // Subscribed before Load so the HUD is raised on open and lowered after close.
            view.OpenStart += OnOpenStarted;
            view.CloseFinished += OnCloseFinished;

            this.Load();

            float delta = Time.realtimeSinceStartup - start;
            AnalyticsManager.Instance.TrackArenaLoadTime(delta);

            /* Register to events. */
            Lib.Ui.Evt.Event.Register(OnEventReceived);
        }

        public override void Reset()
        {
            if (!Root.IsQuitting)
            {
                Lib.Ui.Evt.Event.Unregister(OnEventReceived);
            }
        }

        private void Load()
        {
            currentLeagueIndex = ArenaUtils.GetLeagueIndex(arena);

            List<LeagueDefinition> leaguesDefinition = ArenaUtils.GetLeaguesDefinition(arena);
            leagues = new List<LeagueController>(leaguesDefinition.Count);

            // Each league gets its definition index and whether it is the player's; with 4
            // definitions and currentLeagueIndex 2, only the third league created is flagged.
            for (int i = 0; i < leaguesDefinition.Count; i++)
            {
                LeagueController league = CreateLeague();

                // Initialization of the item without values.
                league.Init(leaguesDefinition[i], i, currentLeagueIndex == i, this);
                leagues.Add(league);
            }

            // Reversing before AddLeagues makes the highest-index league the container's first
            // child; CurrentPlayerLeague and both search loops rely on this order.
            leagues.Reverse();
            view.AddLeagues(leagues);

            view.SetBackAction(Close);
            view.SetProfileAction(OnProfile);
            InitInviteButton();
            InitSyncPvpButton();

            StartCoroutine(DoAsyncLoadCoroutines());
        }

        private IEnumerator DoAsyncLoadCoroutines()
        {
            LeagueController currentPlayerLeague = CurrentPlayerLeague();
            // With a response at hand the player's league is filled immediately; otherwise the
            // coroutine waits until the league has opened and loaded its own data.
            if (param.GetLeaderboardResponse != null)
            {
                currentPlayerLeague.InitialOpenPlayerLeague(param.GetLeaderboardResponse);
            }
            else
            {
                //wait for player load before starting previous leagues sync
                yield return StartCoroutine(currentPlayerLeague.OpenCoroutine(false, param.GetLeaderboardResponse));
            }
            // Sent only after the player's league holds its rows, in both branches.
            new Event(Types.ArenaLeaderboardsLoaded, string.Empty).Send();

            // The item index is zero-based, so the rank passed on is one higher: the first row
            // shows rank 1.
            int playerItemIndex = currentPlayerLeague.GetLeaderboardItemIndex(UserId());
            playerStatusController.Init(
                ArenaUtils.GetLeagueIndex(arena),
                playerItemIndex + 1,
                ArenaUtils.GetTrophies(arena));
            // The scroll happens only when the player's own row is present in that league.
            var player = currentPlayerLeague.FindLeaderboardItem(UserId());
            if (player != null)
            {
                ScrollToItemInstantly(player);
            }
        }

        /// <summary>
        /// Opens the player's league, waits for it to finish, then eases the scroll to the player's
        /// row over 1.5 seconds.
        /// </summary>
        private IEnumerator ScrollToPlayer()
        {
            LeagueController currentLeague = CurrentPlayerLeague();
            yield return StartCoroutine(currentLeague.OpenCoroutine(false, null));
            var player = currentLeague.FindLeaderboardItem(UserId());
            yield return this.StartCoroutine(ScrollToItemCoroutine(player));
        }

        /// <summary>
        /// Calling Reset here removes the event handler even when the window is destroyed without
        /// being recycled.
        /// </summary>
        protected override void OnDestroy()
        {
            // Cleanup events;
            this.Reset();
        }

        private LeagueController CreateLeague()
        {
            GameObject leagueGO = Instantiate<GameObject>(leaguePrefab);
            LeagueController league = leagueGO.GetComponent<LeagueController>();
            return league;
        }

        /// <summary>
        /// Runs slowly at both ends and fast in the middle: c 0 gives 0, 0.25 gives 0.1, 0.5 gives
        /// 0.5, 0.75 gives 0.9 and 1 gives 1. The denominator 2c²-2c+1 is at least 0.5, so it never
        /// reaches zero.
        /// </summary>
        private static float Ease(float c)
        {
            // This interpolation function first decelerates quickly, and then
            // the deceleration progress is slowed down at the end.
            float a = c * c;
            return a / (2 * (a - c) + 1);
        }
       
        public IEnumerator ScrollToLeague(LeagueController leagueController)
        {
            // Waits one frame so the league's position reflects the latest layout before it is
            // read.
            yield return 0;
            Vector3 leaguePos = leagueController.transform.localPosition;
            Vector2 containerSize = view.GetContainerSize();
            // Distance of the league's edge nearest the container top, taking localPosition as its
            // centre: y -900 with height 200 gives 800.
            float absPosY = Math.Abs(leaguePos.y) - ((RectTransform)leagueController.transform).sizeDelta.y * 0.5f;
            // Converts the distance into the ScrollRect's normalized position, where 1 is the top:
            // with a container height of 4000, 800 gives 0.8.
            float dstOffset = 1.0f - (absPosY / containerSize.y);
            float startOffset = view.GetScrollOffset();
            yield return this.StartCoroutine(Utils.LerpWithEase(startOffset, dstOffset, 0.3f, view.ScrollTo, Ease));
        }

        public void ScrollToItemInstantly(LeagueItem item)
        {
            // Forces the layout to be rebuilt so positions read in this same frame are current.
            Canvas.ForceUpdateCanvases();

            var loadRePos = this.GetDestinationOffset(item);
            view.ScrollTo(loadRePos);
        }

        public IEnumerator ScrollToItemCoroutine(LeagueItem item)
        {
            float dstOffset = this.GetDestinationOffset(item);

            float startOffset = view.GetScrollOffset();
            float duration = 1.5f;

            yield return this.StartCoroutine(Utils.LerpWithEase(startOffset, dstOffset, duration, view.ScrollTo, Ease));
        }

        /// <summary>
        /// Adds the item's and its parent's local positions to place it in its grandparent, then
        /// subtracts half the height of the ancestor three levels up. Example: y -600, height 400
        /// and container height 2000 give 1 - 400/2000 = 0.8. Results outside 0..1 are clamped by
        /// view.ScrollTo.
        /// </summary>
        private float GetDestinationOffset(LeagueItem item)
        {
            Vector3 playerPos = item.transform.localPosition + item.transform.parent.localPosition;
            Vector2 containerSize = view.GetContainerSize();
            float absPosY = Math.Abs(playerPos.y) - (((RectTransform)item.transform.parent.parent.parent).rect.height * 0.5f);
            float dstOffset = 1.0f - (absPosY / containerSize.y);
            return dstOffset;
        }

        #region Search player

        /// <summary>
        /// Searches the leagues in list order and returns the first match; the result is null when
        /// no league has the id or the match is not a LeaderboardItem.
        /// </summary>
        private LeaderboardItem FindLeaderboardItem(string id)
        {
            for (var i = 0; i < leagues.Count; ++i)
            {
                var leaderItem = leagues[i].LeaderboardItems.Find(x => x.Id.Equals(id));
                if (leaderItem != null)
                {
                    return leaderItem as LeaderboardItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the index inside the first league that holds a match, not a position counted
        /// across all leagues, or -1 when no league does.
        /// </summary>
        private int GetPlayerPosition(int id)
        {
            for (var i = 0; i < leagues.Count; ++i)
            {
                var pos = leagues[i].LeaderboardItems.FindIndex(x => x.Id.Equals(id));
                if (pos != -1)
                {
                    return pos;
                }
            }

            return -1;
        }

        #endregion

        #region Actions

        private void Close()
        {
            Root.Instance.UiManager.WindowManager.CloseWindow(Name);
        }

        private void OnProfile()
        {
            Context.WindowManager.OpenWindow(RCUiConfig.Window.PlayerProfileWindow);
        }
        #endregion

        #region Helper

        /// <summary>
        /// Maps the definition index onto the reversed list: with 5 leagues, currentLeagueIndex 1
        /// reads leagues[3], which was created second.
        /// </summary>
        private LeagueController CurrentPlayerLeague()
        {
            return leagues[leagues.Count - currentLeagueIndex - 1];
        }

        private void InitInviteButton()
        {
            // The invite button is shown and wired only when the experiment passes; otherwise it
            // stays hidden and has no action.
            if (Root.Instance.Experimentation.Passes("app_invites"))
            {
                view.SetInviteVisible(true);
                view.SetInviteAction(OnInviteButton);
            }
            else
            {
                view.SetInviteVisible(false);
            }
        }

        private void AcquireHud()
        {
            MainFrameController mainFrameController = Root.Instance.UiManager.GetController<MainFrameController>() as MainFrameController;
            if (mainFrameController != null)
            {
                // Places the HUD 100 orders above the topmost window, so a last window order of 20
                // puts the HUD at 120.
                int lastRenderOrder = Root.Instance.UiManager.WindowManager.GetLastWindowCanvasOrder();
                MainHudController mainHudController = mainFrameController.Hud<MainHudController>() as MainHudController;
                
                // Move the Hud in front of the current active window, without
                // moving the other windows lower in order to prevent interaction loss
                // caused by hiding the other windows.
                mainHudController.HudView.SetSortingOrder(lastRenderOrder + 100);
            }
        }

        private void ReleaseHud()
        {
            MainFrameController mainFrameController = Root.Instance.UiManager.GetController<MainFrameController>() as MainFrameController;
            if (mainFrameController != null)
            {
                MainHudController mainHudController = mainFrameController.Hud<MainHudController>() as MainHudController;
                // Lowering the HUD to -1 undoes AcquireHud once the window has finished closing.
                mainHudController.HudView.SetSortingOrder(-1);
            }
        }

        private void InitSyncPvpButton()
        {
            if (Root.Instance.Experimentation.Passes("sync_pvp") )
            {
                view.SetSyncPvpVisible(true);
                // The click shows the loading overlay, starts a sync PvP mission for this arena,
                // and once the response arrives hides the overlay and opens the matchmaker with
                // the returned battle URL.
                view.SetSyncPvpAction(() =>
                {
                    UiManager ui = Root.Instance.UiManager;
                    ui.ShowNetActionLoading();
                    Root.Instance.Session.User.Actions.StartSyncPvpMission(arena, (resp) =>
                    {
                        Root.Instance.UiManager.HideNetActionLoading();

                        ui.WindowManager.OpenWindow(RCUiConfig.Window.SyncPvpMatchmakerWindow, new SyncPvpMatchmakerController.SyncPvpMatchmakerParams
                        {
                            BattleUrl = resp.BattleUrl
                        });
                    });
                });
            }
            else
            {
                view.SetSyncPvpVisible(false);
            }
        }

        #endregion

        #region Proxies

        /// <summary>
        /// The session is read on every call, so a name change is picked up by the next call.
        /// </summary>
        private static string UserId()
        {
            return Root.Instance.Session.User.Id;
        }

        private static string UserName()
        {
            return Root.Instance.Session.User.Name;
        }

        #endregion

        #region Events Listeners

        private void OnEventReceived(Event evt)
        {
            if (evt.Type == Types.PlayerNameChanged)
            {
                // Only the player's own row is renamed; the search covers every league.
                LeaderboardItem player = this.FindLeaderboardItem(UserId());

                if (player != null)
                {
                    player.SetName(UserName());
                }
            }
            else if (evt.Type == Types.WindowOpenFinished)
            {
                WindowController windowController = Root.Instance.UiManager.WindowManager.GetActualWindow();
                // The window hides itself while a different full-screen window is on top, and
                // shows itself again otherwise.
                bool shouldHide = (windowController != null && windowController != this && windowController.GetComponent<Window>().FullScreen);
                this.gameObject.SetActive(!shouldHide);
            }
            else if (evt.Type == Types.WindowCloseFinisihed)
            {
                // The same check runs after each close, so the window reappears once the covering
                // full-screen window is gone.
                WindowController windowController = Root.Instance.UiManager.WindowManager.GetActualWindow();
                bool shouldHide = (windowController != null && windowController != this && windowController.GetComponent<Window>().FullScreen);
                this.gameObject.SetActive(!shouldHide);
            }
        }

        #endregion

        private void OnInviteButton()
        {
            // Opens the invite window with rewards turned off.
            FacebookInviteController.Param param = new FacebookInviteController.Param
            {
                Reward = false
            };
            Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.FacebookInviteWindow, param);
        }

        private void OnOpenStarted(Window window)
        {
            this.AcquireHud();
        }

        private void OnCloseFinished(Window window)
        {
            this.ReleaseHud();
        }
    }
}
