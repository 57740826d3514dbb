/*
 * Drives one foldable league section: header texts and image, a lazily loaded leaderboard, and
 * pooling of its entries. Init must run first, since it creates the entry lists and stores the
 * definition used later. Opening shows cached entries if there are any. Otherwise it loads either
 * the player's cohort board or this league's board, then may ask the owner to scroll to this
 * section. Each load response replaces the old entries, and on destroy the entries are handed to
 * the object pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.Db;
using App.Net;
using App.Net.Api;
using App.Ui;
using App.Ui.Data;
using Lib.Res;
using UnityEngine;

namespace App.Vis
{
	public class LeagueController : MonoBehaviour
	{
		public List<LeagueItem> LeaderboardItems { get { return lbItems; } }
		public int LeagueIndex { get { return leagueIndex; } }

		[SerializeField] private LeagueView view;
		[SerializeField] private GameObject leaderboardItemPrefab;
		
		private bool open;
		private bool isPlayerLeague;
		private int leagueIndex;
		private LeagueDefinition leagueDef;
		private List<LeagueItem> lbItems;
		private List<LeagueItem> msItems;
		private ILeagueScrollable owner;

		public void Init(LeagueDefinition leagueDef, int leagueIndex, bool isPlayerLeague, ILeagueScrollable owner)
		{
			lbItems = new List<LeagueItem>();
			msItems = new List<LeagueItem>();
			this.isPlayerLeague = isPlayerLeague;
			this.leagueDef = leagueDef;
			this.leagueIndex = leagueIndex;
			this.owner = owner;

			// Backgrounds alternate by parity: even leagues use colour 0 and odd leagues colour 1.
			// The displayed number is 1-based, so index 0 shows as league 1.
			view.SetColorIndex(leagueIndex % 2);
			view.SetName(Root.Instance.Text.GetText(leagueDef.LeagueName));
			view.SetLeagueNumber(Root.Instance.Text.GetText("STR_LEAGUE") + " " + (leagueIndex + 1));
			view.SetTrophies(String.Format("{0}-{1}", leagueDef.Start, leagueDef.End));
			StartCoroutine(view.SetImage(Root.Instance.UiManager.Resources.GetSprite("pvp_leagues", "league_" + leagueDef.League)));
		}

		public void OnFoldoutChangedState()
		{
			// Flips the stored state, so each click alternates between opening and closing.
			open = !open;
			if (open)
			{
				StartCoroutine(OpenCoroutine(true));
			}
			else
			{
				Close();
			}
		}

		/// <summary>
		/// Fills entries from a response the caller already has, without opening or scrolling.
		/// </summary>
		public void InitialOpenPlayerLeague(GetLeaderboardResponse playerCohortResponse)
		{
			OnGetLeaderboards(playerCohortResponse);
		}

		public IEnumerator OpenCoroutine(bool moveUp, GetLeaderboardResponse playerCohortResponse = null)
		{
			open = true;
			view.Open();
			// Entries are fetched only the first time. Later openings reuse them until a new
			// response replaces them.
			if (HasItems())
			{
				ShowItems();
			}
			else if (isPlayerLeague)
			{
				// The player's own league shows the cohort board, using a response passed in or
				// requesting one.
				if (playerCohortResponse == null)
				{
					yield return StartCoroutine(AsyncLoadPlayerCohortLeaderboard());
				}
				else
				{
					OnGetLeaderboards(playerCohortResponse);
				}
			}
			else
			{
				yield return StartCoroutine(AsyncLoadLeagueLeaderboard());
			}

			if (moveUp)
				yield return StartCoroutine(owner.ScrollToLeague(this));
		}

		public int GetLeaderboardItemIndex(String id)
		{
			// Returns -1 when no entry has this id.
			return lbItems.FindIndex(x => x.Id.Equals(id));
		}

		public LeaderboardItem FindLeaderboardItem(String id)
		{
			// Null when no entry matches, or when the match is not a LeaderboardItem.
			return lbItems.Find(x => x.Id.Equals(id)) as LeaderboardItem;
		}

		private void Close()
		{
			open = false;
			view.Close();
			HideItems();
		}

		private IEnumerator AsyncLoadLeagueLeaderboard()
		{
			bool finished = false;
			// Shows the loading indicator that OnGetLeaderboards hides when the response arrives.
			Root.Instance.UiManager.ShowNetActionLoading(false);
			Root.Instance.Session.User.Actions.GetLeagueLeaderboard(leagueDef.Arena, leagueIndex, (resp) =>
			{
				OnGetLeaderboards(resp);
				finished = true;
			});

			// Polls once per frame until the callback runs, so OpenCoroutine's scroll step waits
			// for the data.
			while (!finished)
			{
				yield return 0;
			}
		}

		private IEnumerator AsyncLoadPlayerCohortLeaderboard()
		{
			bool finished = false;
			Root.Instance.UiManager.ShowNetActionLoading(false);
			Root.Instance.Session.User.Actions.GetLeaderboard(LeaderboardTypes.Cohort, leagueDef.Arena, (resp) =>
			{
				OnGetLeaderboards(resp);
				finished = true;
			});

			while (!finished)
			{
				yield return 0;
			}
		}

		private bool IsLast()
		{
			return transform.parent.GetChild(transform.parent.childCount - 1) == transform;
		}

		private void OnGetLeaderboards(GetLeaderboardResponse response)
		{
			// Destroys the previous entries before building new ones, so a repeated load does not
			// duplicate rows.
			ClearLeaderboardItems();
			lbItems = GetLbItems(response);
			for (int i = 0; i < lbItems.Count; i++)
			{
				view.AddItem(lbItems[i].gameObject);
			}
			Root.Instance.UiManager.HideNetActionLoading();
		}

		private void ClearLeaderboardItems()
		{
			if (LeaderboardItems != null)
			{
				LeaderboardItems.ForEach(x => Destroy(x.gameObject));
				LeaderboardItems.Clear();
			}
		}

		private List<LeagueItem> GetLbItems(GetLeaderboardResponse response)
		{
			var lbItems = new List<LeagueItem>();
			for (int i = 0; i < response.Records.Count; i++)
			{
				var record = response.Records[i];
				var lbItem = CreateLeaderboardItem();
				lbItem.Init(record);
				// Each entry gets its position in the response, starting at 0. The record matching
				// the session user's id is marked as the player.
				lbItem.SetIndex(i, true);
				if (record.Id.Equals(Root.Instance.Session.User.Id))
				{
					lbItem.SetAsPlayer();
				}
				lbItems.Add(lbItem);
			}
			return lbItems;
		}

		private LeaderboardItem CreateLeaderboardItem()
		{
			GameObject go = Root.Instance.Res.Instantiate(leaderboardItemPrefab);
			return go.GetComponent<LeaderboardItem>();
		}

		private void HideItems()
		{
			LeaderboardItems.ForEach(x => x.gameObject.SetActive(false));
			// msItems is only ever an empty list here, so hiding and showing act on leaderboard
			// entries alone.
			msItems.ForEach(x => x.gameObject.SetActive(false));
		}

		private void ShowItems()
		{
			LeaderboardItems.ForEach(x => x.gameObject.SetActive(true));
			msItems.ForEach(x => x.gameObject.SetActive(true));
		}

		private bool HasItems()
		{
			return lbItems.Count > 0;
		}

		public void OnClaimQuest(ClaimQuestRewardResponse resp, QuestDefinition questDef)
		{
			Root.Instance.UiManager.HideNetActionLoading();
			// The chest type comes from the user's slot chest at the quest's reward chest index.
			UiMessageBox.OpenNewChestWindow(resp.Reward, Root.Instance.Session.User.Data.SlotChests[questDef.RewardChest].ChestType, new ChestRewardController.ChestParams { UserStatusData = UserSnapshot.GetUserData() });
		}

		private void ReleaseItems()
		{
			// Skipped while the application quits. Otherwise entries that did not come from the
			// pool are reset and used to create the pool for the prefab, and pooled ones are
			// released through their own Destroy.
			if (Root.IsQuitting == false)
			{
				var itemsToPool = new List<GameObject>();
				if (LeaderboardItems != null)
				{
					itemsToPool.Clear();
					for (var i = 0; i < LeaderboardItems.Count; i++)
					{
						var item = LeaderboardItems[i];
						if (item.UsingPoolSystem == false)
						{
							item.Reset();
							itemsToPool.Add(item.gameObject);
						}
						else
						{
							item.Destroy();
						}
					}
					Root.Instance.Res.ObjectPool.CreatePool(leaderboardItemPrefab, itemsToPool);
				}
			}
		}

		private void OnDestroy()
		{
			ReleaseItems();
		}
	}
}
