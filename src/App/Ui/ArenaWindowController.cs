/*
 * Drives the arena window, which shows every league of the "arena" as a stacked list with the
 * player's league opened. It builds one league view per definition and reverses the list, so the
 * highest index comes first. A coroutine then opens the player's league, stores the player's rank
 * and fills a pinned copy of the player's row. That row shows an up arrow when the player rose
 * within the same league since the last visit, and the view scrolls to the player with an eased
 * animation. The controller also listens to global UI events to rename the player's row and to
 * hide itself under full-screen windows. Fight, invite and sync-PvP buttons open further windows.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using App.Net.Api;
using Lib.Ui;
using Lib.Ui.Comp;
using App.Db;
using System.Linq;

namespace App.Ui
{
  //===========================================================================
  public class ArenaWindowController : WindowController, ILeagueScrollable
  {
    [SerializeField]
    private ArenaWindowView view;

    [SerializeField]
    private LeagueRewardController leagueReward;

    [SerializeField]
    private GameObject leaguePrefab;

    [SerializeField]
    private LeaderboardItem staticPlayerItem;


    /// <summary>
    /// League views in display order, which is the reverse of definition order. CurrentPlayerLeague
    /// depends on this reversal.
    /// </summary>
    private List<Vis.LeagueController> leagues;

    private string arena;
    /// <summary>
    /// League index and row index saved on the previous visit; both are -1 when nothing was saved.
    /// </summary>
    private int lastPlayerLeague;
    private int lastPlayerPosition;
    private int currentLeagueIndex;

    //===========================================================================
    public override void Init(object param)
    {
      // DestroyOnSceneLoad is set false before loading.
      DestroyOnSceneLoad = false;

      arena = "arena";

      // The timing covers only the synchronous part of Load. The started coroutine's work after
      // its first yield is not included in the tracked duration.
      float tStart = Time.realtimeSinceStartup;
      Load();
      float tEnd = Time.realtimeSinceStartup;
      float duration = tEnd - tStart;
      Lib.Anal.AnalyticsManager.Instance.TrackArenaLoadTime(duration);
      Lib.Ui.Evt.Event.Register(OnEventReceived);
    }

    //===========================================================================
    public override void Reset()
    {
      leagueReward.Reset();

      // Unregisters the event handler unless the application is quitting. Reset is also reached
      // through OnDestroy.
      if (!Root.IsQuitting)
        Lib.Ui.Evt.Event.Unregister(OnEventReceived);
    }

    //===========================================================================
    public class ArenaContentControllerParams
    {
      public string Arena;
    }

    //===========================================================================
    private void Load()
    {
      // Previous values must be read before DoAsyncLoadCoroutines overwrites them, because
      // SetPlayerMoveUp compares against them.
      LoadLastPlayerPosition();
      currentLeagueIndex = ArenaUtils.GetLeagueIndex(arena);


      var leaguesDef = ArenaUtils.GetLeaguesDefinition(arena);
      // The league counts as unfinished when the highest league index for the arena is above the
      // current one, and that flag is passed to the reward panel.
      bool isUnfinishedLeague = ArenaUtils.GetHighestLeagueIndex(arena) > currentLeagueIndex;
      leagueReward.Init(leaguesDef[currentLeagueIndex], isUnfinishedLeague);
      leagueReward.SetFightButtonAction(OnFight);

      leagues = new List<Vis.LeagueController>(leaguesDef.Count);

      // Leagues are created in definition order, and only the current index is flagged as the
      // player's league.
      for (int i = 0; i < leaguesDef.Count; ++i)
      {
        Vis.LeagueController league = CreateLeague();
        league.Init(leaguesDef[i], i, currentLeagueIndex == i, this);
        leagues.Add(league);
      }

      // After reversing, definition index i sits at position Count - i - 1. For example, with 5
      // leagues, index 1 is at position 3.
      leagues.Reverse();

      view.AddLeagues(leagues);

      view.SetBackAction(Close);

      InitInviteButton();
      InitSyncPvpButton();
      StartCoroutine(DoAsyncLoadCoroutines());
    }

    //===========================================================================
    private IEnumerator DoAsyncLoadCoroutines()
    {
      // Opens the player's league and announces ArenaLeaderboardsLoaded only after that finishes.
      // The pinned row stays hidden until the player's row data is available.
      Vis.LeagueController currentPlayerLeague = CurrentPlayerLeague();
      staticPlayerItem.gameObject.SetActive(false);
      yield return StartCoroutine(currentPlayerLeague.OpenCoroutine(false));
      new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.ArenaLeaderboardsLoaded, string.Empty).Send();

      int playerItemIndex = currentPlayerLeague.GetLeaderboardItemIndex(UserId());
      // Saves the new position immediately. lastPlayerLeague and lastPlayerPosition still hold the
      // old values for the arrow check below.
      SavePlayerPosition(currentLeagueIndex, playerItemIndex);

      LeaderboardItem playerItem = currentPlayerLeague.FindLeaderboardItem(UserId());
      staticPlayerItem.gameObject.SetActive(true);
      InitStaticPlayerItem(playerItem, playerItemIndex);
      SetPlayerMoveUp(playerItemIndex, playerItem, staticPlayerItem);
      yield return StartCoroutine(ScrollToItem(playerItem));
      // The open prechecks run only after the scroll animation has finished.
      new ArenaOpenChecker().PerformOnOpenPrechecks();
    }

    //===========================================================================
    private IEnumerator ScrollToPlayer()
    {
      Vis.LeagueController currentLeague = CurrentPlayerLeague();
      yield return StartCoroutine(currentLeague.OpenCoroutine(false));

      LeaderboardItem playerItem = currentLeague.FindLeaderboardItem(UserId());
      yield return StartCoroutine(ScrollToItem(playerItem));
    }

    //===========================================================================
    protected override void OnDestroy()
    {
      Reset();
    }

    //===========================================================================
    private Vis.LeagueController CreateLeague()
    {
      GameObject clone = GameObject.Instantiate(leaguePrefab);
      Vis.LeagueController league = clone.GetComponent<Vis.LeagueController>();
      return league;
    }

    //===========================================================================
    private static float Ease(float c)
    {
      var c2 = c * c;
      return c2 / (2.0f * (c2 - c) + 1.0f);
    }

    //===========================================================================
    public IEnumerator MovePlayerUp(int positions, Vis.LeagueController leagueController)
    {
      // The row is found by the session user's id. The player moves up one sibling slot every 0.2
      // seconds, so 3 positions take about 0.6 seconds.
      int itemIndex = leagueController.LeaderboardItems.FindIndex(x => x.Id == Root.Instance.Session.User.Id);
      LeagueItem item = leagueController.LeaderboardItems[itemIndex];
      int siblingIndex = item.transform.GetSiblingIndex();
      for (int i = 0; i < positions; ++i)
      {
        --siblingIndex;
        item.transform.SetSiblingIndex(siblingIndex);
        yield return new WaitForSeconds(0.2f);
      }
    }

    //===========================================================================
    public IEnumerator ScrollToLeague(Vis.LeagueController leagueController)
    {
      // Waits one frame before reading positions and sizes.
      yield return 0;
      Vector3 leaguePos = leagueController.transform.localPosition;
      Vector2 containerSize = view.GetContainerSize();

      // The league's distance from the container top is taken to its centre. The destination is 1
      // minus that distance over the container height. For example, y -600, height 200 and
      // container 2000 give absPosY 500 and offset 0.75.
      float absPosY = Math.Abs(leaguePos.y) - ((leagueController.transform as RectTransform).sizeDelta.y * 0.5f);
      float dstOffset = 1f - absPosY / containerSize.y;
      float startOffset = view.GetScrollOffset();

      yield return StartCoroutine(
        Lib.Vis.Utils.LerpWithEase(startOffset, dstOffset, 0.3f, view.ScrollTo, Ease)
      );
    }

    //===========================================================================
    public IEnumerator ScrollToItem(LeagueItem item)
    {
      yield return 0;
      // Adds the parent's local position to get the row's position within the league's parent
      // space. It subtracts half the height of the RectTransform three levels up and converts the
      // result to a normalized offset as ScrollToLeague does, over 1.5 seconds.
      Vector3 itemPos = item.transform.localPosition + item.transform.parent.localPosition;
      Vector2 containerSize = view.GetContainerSize();

      float absPosY = Math.Abs(itemPos.y) - ((item.transform.parent.parent.parent as RectTransform).rect.height * 0.5f);
      float dstOffset = 1f - absPosY / containerSize.y;
      float startOffset = view.GetScrollOffset();

      yield return StartCoroutine(
        Lib.Vis.Utils.LerpWithEase(startOffset, dstOffset, 1.5f, view.ScrollTo, Ease)
      );
    }

    //===========================================================================
    private LeaderboardItem FindLeaderboardItem(string id)
    {
      // Searches leagues in display order and returns the first match. The as-cast gives null when
      // the found item is not a LeaderboardItem.
      for (int i = 0; i < leagues.Count; ++i)
      {
        LeagueItem item = leagues[i].LeaderboardItems.Find(x => x.Id.Equals(id));
        if (item != null)
        {
          return item as LeaderboardItem;
        }
      }
      return null;
    }

    //===========================================================================
    private void SetPlayerMoveUp(int playerItemIndex, LeaderboardItem playerItem, LeaderboardItem staticPlayerItem)
    {
      // An arrow appears only when the player stayed in the same league and the index fell. For
      // example, saved position 7 and current 4 show an arrow with 3.
      if (lastPlayerLeague == currentLeagueIndex && lastPlayerPosition > playerItemIndex)
      {
        playerItem.SetMoveUpArrow(true, (lastPlayerPosition - playerItemIndex));
        staticPlayerItem.SetMoveUpArrow(true, (lastPlayerPosition - playerItemIndex));
      }
      else
      {
        playerItem.SetMoveUpArrow(false, 0);
        staticPlayerItem.SetMoveUpArrow(false, 0);
      }
    }

    //===========================================================================
    private int GetPlayerPosition(int id)
    {
      // Returns the index within the first league that contains the id, or -1 when no league does.
      for (int i = 0; i < leagues.Count; ++i)
      {
        int index = leagues[i].LeaderboardItems.FindIndex(x => x.Id.Equals(id));
        if (index != -1)
        {
          return index;
        }
      }
      return -1;
    }

    //===========================================================================
    private void Close()
    {
      Root.Instance.UiManager.WindowManager.CloseWindow(Name, false);
    }

    //===========================================================================
    private void LoadLastPlayerPosition()
    {
      Lib.IDataSaver dataSaver = Root.Instance.DataSaver;

      lastPlayerLeague = -1;
      lastPlayerPosition = -1;
      // Both keys must be present, otherwise both values stay -1.
      if (dataSaver.HasKey("LastArenaLeague") && dataSaver.HasKey("LastArenaPosition"))
      {
        lastPlayerLeague = dataSaver.GetInt("LastArenaLeague");
        lastPlayerPosition = dataSaver.GetInt("LastArenaPosition");
      }
    }

    //===========================================================================
    private void SavePlayerPosition(int league, int position)
    {
      Lib.IDataSaver dataSaver = Root.Instance.DataSaver;

      dataSaver.Save("LastArenaLeague", league);
      dataSaver.Save("LastArenaPosition", position);
    }

    //===========================================================================
    private void InitStaticPlayerItem(LeaderboardItem lbItem, int index)
    {
      // The pinned row copies the player's record and index. Its button scrolls back to the
      // player, and its league icon is loaded asynchronously for the current league definition.
      staticPlayerItem.Init(lbItem.Record);
      staticPlayerItem.SetIndex(index, false);

      staticPlayerItem.SetButtonAction(
        delegate
        {
          StartCoroutine(ScrollToPlayer());
        });

      LeagueDefinition leagueDef = ArenaUtils.GetLeaguesDefinition(arena)[currentLeagueIndex];
      Root.Instance.AsyncFactory.Ui.GetPvpLeagueIcon(leagueDef.League, staticPlayerItem.SetLeagueImage, null);
    }

    //===========================================================================
    private Vis.LeagueController CurrentPlayerLeague()
    {
      // Converts the definition-order league index to the reversed list position.
      return leagues[leagues.Count - currentLeagueIndex - 1];
    }

    //===========================================================================
    void InitInviteButton()
    {
      // Each button is shown only when its experiment passes. When hidden, no action is attached.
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

    //===========================================================================
    void InitSyncPvpButton()
    {
      if (Root.Instance.Experimentation.Passes("sync_pvp"))
      {
        view.SetSyncPvpVisible(true);
        view.SetSyncPvpAction(
          delegate
          {
            Root.Instance.UiManager.WindowManager.OpenWindow(
                RCUiConfig.Window.SyncPvpMatchmakerWindow);
          });
      }
      else
      {
        view.SetSyncPvpVisible(false);
      }
    }

    //===========================================================================
    private static string UserId()
    {
      return Root.Instance.Session.User.Id;
    }

    //===========================================================================
    private static string UserName()
    {
      return Root.Instance.Session.User.Name;
    }

    //===========================================================================
    public void OnFight()
    {
      // The loading indicator is hidden in OnGetPvpCandidate.
      Root.Instance.UiManager.ShowNetActionLoading(false);
      Root.Instance.Session.User.Actions.GetPvpCandidate(
        arena,
        false,
        OnGetPvpCandidate);
    }

    //===========================================================================
    private void OnGetPvpCandidate(GetPvpCandidateResponse resp)
    {
      // Opens the versus window with the returned candidate as opponent, then hides the loading
      // indicator shown in OnFight.
      Root.Instance.UiManager.WindowManager.OpenWindow(
        RCUiConfig.Window.VersusWindow,
        new VersusWindowController.Params() { Opponent = resp.Candidate, Arena = arena });

      Root.Instance.UiManager.HideNetActionLoading();
    }

    //===========================================================================
    void OnEventReceived(Lib.Ui.Evt.Event evt)
    {
      // On a name change, both the row in the list and the pinned copy are renamed. The list row
      // may be absent, but the pinned row is always updated.
      if (evt.Type == Lib.Ui.Evt.Types.PlayerNameChanged)
      {
        LeaderboardItem item = FindLeaderboardItem(UserId());
        if (item != null)
        {
          item.SetName(UserName());
        }
        staticPlayerItem.SetName(UserName());
      }
      else if (evt.Type == Lib.Ui.Evt.Types.WindowOpenFinished
         || evt.Type == Lib.Ui.Evt.Types.WindowCloseFinisihed)
      {
        WindowController wCntr = Root.Instance.UiManager.WindowManager.GetActualWindow();
        bool hide = false;
        // This window hides when another window is on top and that window is full screen. It
        // becomes visible again once it is the top window or the top one is not full screen.
        if (wCntr != null && wCntr != this)
        {
          Lib.Ui.Window wnd = wCntr.GetComponent<Lib.Ui.Window>();
          hide = wnd.FullScreen;
        }
        gameObject.SetActive(!hide);
      }
    }

    //===========================================================================
    private void OnInviteButton()
    {
      // Opens the invite window without a reward.
      var param = new FacebookInviteController.Param();
      param.Reward = false;
      Root.Instance.UiManager.WindowManager.OpenWindow(
      RCUiConfig.Window.FacebookInviteWindow, param);
    }
  }
}
