/*
 * Runs the arena window. Init takes the arena name from its parameter, creates a loader and a
 * handler that both work on this controller, loads content, selects the Ranks bookmark and wires
 * the buttons. A leaderboard request shows a loading indicator and goes through the user's
 * actions. The reply arrives in OnGetLeaderboards, which passes it to the handler and then may
 * open a saved league reward chest or, under an experiment, a name prompt. A quest claim goes to
 * the server and then reloads the quests, while list changes are forwarded to the view.
 */
using Lib.Ui;

using App.Net;
using App.Net.Api;
using App.Ui.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using App.Usr;
using Vis = App.Vis;

namespace App.Ui
{
    public class ArenaContentController : WindowController
    {
        public class ArenaContentControllerParams
        {
            public string Arena;
        }

        [Serializable]
        public class Prefabs
        {
            public List<GameObject> List;

            /// <summary>
            /// Returns the first prefab whose object name equals the argument, or null if none
            /// matches.
            /// </summary>
            public GameObject Get(string name)
            {
                return List.Find((x) => { return x.name == name; });
            }
        }
		
        public Transform CacheTr;
        public LeagueProgressController 			LeagueController;
        /// <summary>
        /// Set in OnDestroy so that a leaderboard reply arriving after the window is gone is
        /// ignored.
        /// </summary>
        private bool 								destroyed = false;

        public QuestItem EasyQuestItem, NormalQuestItem, HardQuestItem;
        public CardController LeagueRewardCard;

        [SerializeField]
        private ArenaContentView 					view;
        [SerializeField]
        private BookmarkController 					bookmarks;
        [SerializeField]
        private Prefabs 							prefabs;

        private ArenaHandler 						handler;
        private ArenaContentLoader 					loader;
        private string 								arena;

        public ArenaContentView View
        {
            get
            {
                return this.view;
            }
        }

        public ArenaHandler Handler
        {
            get
            {
                return this.handler;
            }
        }

        public ArenaContentLoader Loader
        {
            get
            {
                return this.loader;
            }
        }

        public Prefabs PrefabList
        {
            get
            {
                return this.prefabs;
            }
        }

        public string Arena
        {
            get { return this.arena; }
        }

        public override void Init(object param)
        {
            DestroyOnSceneLoad = false;
            // The parameter must be an ArenaContentControllerParams. Another type throws
            // InvalidCastException, and null throws NullReferenceException when Arena is read.
            this.arena = ((ArenaContentControllerParams)param).Arena;

            // Cache Load!
            loader = new ArenaContentLoader(this, Root.Instance.Res);


            // ConnectHandler runs after the handler exists, because binding handler methods as
            // listeners needs a non-null handler.
            this.handler = new ArenaHandler(this);

            // Load Everything
            loader.Load();

            this.bookmarks.SetOneBookMarkActive("Ranks");

            this.ConnectHandler();


        }

        /// <summary>
        /// Builds a cost with only Stamina set, taken from the global PvP battle stamina cost.
        /// </summary>
        public App.Db.Cost GetBattleCost()
        {
            int staminaCost = Root.Instance.Session.User.Data.Globals.PVPBattleStaminaCost;

            return new App.Db.Cost{ Stamina = staminaCost };
        }

        /// <summary>
        /// The indicator is hidden again in OnGetLeaderboards, unless the window was destroyed
        /// before the reply arrived.
        /// </summary>
        public void GetLeaderboard(LeaderboardTypes type, string arena)
        {
            this.view.LeaderboardNetLoading.gameObject.SetActive(true);
            Context.User.Actions.GetLeaderboard(type, arena, this.OnGetLeaderboards);
        }

        public void ClearLeaderboards()
        {
            this.view.ClearLeaderboards();
        }

        public void ClearFightLogs(int fromIndex, int count)
        {
            this.view.ClearFightLogs(fromIndex, count);
        }

        public void AddLeaderboardItem(ArenaLeaderboardItem item, bool select)
        {
            this.view.AddLeaderboardItemToList(item, select);
        }

        public void AddFightLogItem(ArenaBattleLogController item)
        {
            this.view.AddFightLogItemToList(item);
        }

        public ArenaLeaderboardItem[] GetLeaderboardItems()
        {
            // Takes the ArenaLeaderboardItem of each child under the ranks content, in child
            // order. A child without that component gives a null entry.
            ArenaLeaderboardItem[] result = new ArenaLeaderboardItem[this.view.RanksContentTr.childCount];
            for (int i = 0; i < this.view.RanksContentTr.childCount; i++)
            {
                result[i] = this.view.RanksContentTr.GetChild(i).GetComponent<ArenaLeaderboardItem>();
            }
            return result;
        }

	    /// <summary>
	    /// Shows the network loading overlay and looks up the quest definition, then sends the
	    /// claim. The callback passes the response, the definition and the owned card ids to the
	    /// handler and reloads the quests.
	    /// </summary>
	    private void ClaimQuest(string questId)
        {
            Root.Instance.UiManager.ShowNetActionLoading();
            var questDef = Root.Instance.Session.Data.Quests[questId];
            // The card ids are copied before the request, so they reflect the cards owned before
            // any reward is granted.
            var ownedUnits = new List<string>(Context.User.Cards.Keys);
            Root.Instance.Session.User.Actions.ClaimQuestReward(questId, (resp) =>
            {
                handler.OnClaimQuest(resp, questDef, ownedUnits);
                loader.LoadQuests();
            });
        }

        private void ConnectHandler()
        {
            this.view.CloseBtn.onClick.AddListener(this.handler.OnClose);

            // All three fight buttons call the same handler method. Only the easy and normal items
            // get a chest claim listener.
            EasyQuestItem.FightBtn.onClick.AddListener(this.handler.OnStartBattle);
            NormalQuestItem.FightBtn.onClick.AddListener(this.handler.OnStartBattle);
            HardQuestItem.FightBtn.onClick.AddListener(this.handler.OnStartBattle);

            // The lambdas read Id at click time, so the item's current Id is the one claimed.
            EasyQuestItem.ClaimChestBtn.onClick.AddListener(() => ClaimQuest(EasyQuestItem.Id));
            NormalQuestItem.ClaimChestBtn.onClick.AddListener(() => ClaimQuest(NormalQuestItem.Id));
        }

        private void OnGetLeaderboards(GetLeaderboardResponse resp)
        {
            if(destroyed)
                return;
            
            this.Handler.OnGetLeaderboardsResponse(resp);

	        // A saved league reward comes first. It becomes golden chest data and is pushed for
	        // the chest window, then deleted from storage so it opens once. The window uses the
	        // owned unit list stored earlier, or the current card ids if that pop yields no list.
	        if(Root.Instance.DataSaver.HasKey(RCUiConfig.DataKey.LeagueReward))
            {
                var data = Root.Instance.DataSaver.GetSerializable(RCUiConfig.DataKey.LeagueReward, new LeagueReward()) as LeagueReward;

                var chestData = new ChestData();
                chestData.Trophies = data.Reward.Trophies;
                chestData.SC = data.Reward.Soft;
                chestData.HC = data.Reward.Hard;
                chestData.UserXp = data.Reward.Experience;
                chestData.Drops = data.Reward.Units;
                chestData.ChestId = "golden";

                Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.ChestData, chestData, true);
                Root.Instance.DataSaver.DeleteKey(RCUiConfig.DataKey.LeagueReward);

                var unitIds = Root.Instance.PersistentData.PopData(RCUiConfig.DataKey.ArenaOwnedUnits) as List<string>;
                if (unitIds == null)
                    unitIds = new List<string>(this.Context.User.Cards.Keys);
                var chestParams = new WinChestController.ChestParams { OwnedUnits = unitIds, IsPvpLeague = true };
                this.Context.WindowManager.OpenWindow(RCUiConfig.Window.LeagueChestWindow, chestParams, false);
            }
            else if (Root.Instance.Experimentation.Passes("choose_name"))
            {
                // Reached only without a saved league reward and when the choose_name experiment
                // passes. A user with an empty name sees the name window once, and the saved flag
                // stops it from opening again.
                bool seenChangeName = Root.Instance.DataSaver.HasKey(RCUiConfig.DataKey.SeenChangeName);
                if(!seenChangeName && string.IsNullOrEmpty(Context.User.Name))
                {
                    Context.WindowManager.OpenWindow("PlayerNameWindow");
                    Root.Instance.DataSaver.Save(RCUiConfig.DataKey.SeenChangeName, true);
                }
            }

            this.view.LeaderboardNetLoading.gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            // Lets late leaderboard callbacks know the window is gone, then unregisters the
            // handler.
            destroyed = true;
            this.handler.UnRegister();
        }
    }
}
