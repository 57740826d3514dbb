/*
 * Wraps each game server call as a typed request object and hands it to a ServerQueue, together
 * with the caller's callback for the typed response. A shared wait flag, set by DelayActions and
 * cleared by FlushActions after it asks the queue to flush, is passed with most requests. The
 * clan, social, offer and account calls and the first FacebookLogin overload pass false instead,
 * so DelayActions has no effect on them. Mission-finishing requests carry a key from MushBattle,
 * built from the record's events and the static session's tokens. Retry is forwarded to the queue
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using App.Battle;
using App.Db;
using App.Net;
using App.Net.Api;
using static App.Net.Api.Clan;
using App.Usr.Data;
using Lib.Utils;

namespace App.Usr
{
	public class NetActions : INetActions
	{
		/// <summary>
		/// Shared by every method here; each method only enqueues a request and never handles a
		/// response itself.
		/// </summary>
		private readonly ServerQueue queue;
		/// <summary>
		/// Passed as the third argument of AcceptRequest by most methods; it is true only between a
		/// DelayActions call and the next FlushActions.
		/// </summary>
		private bool wait;

		public NetActions(ServerQueue queue)
		{
			this.queue = queue;
			wait = false;
		}

		/// <summary>
		/// Only sets the flag and sends nothing; calling it twice is the same as calling it once.
		/// </summary>
		public void DelayActions()
		{
			wait = true;
		}

		/// <summary>
		/// FlushRequests runs while the flag is still true, and only then is the flag cleared, so
		/// requests made after this call go out with wait false.
		/// </summary>
		public void FlushActions()
		{
			queue.FlushRequests();
			wait = false;
		}

		/// <summary>
		/// Which requests are retried, and how, is decided inside the queue.
		/// </summary>
		public void Retry()
		{
			queue.Retry();
		}

		/// <summary>
		/// Returns a token over the record's events, keyed by the data set's tokens, so the request
		/// carries a value tied to the exact event list.
		/// </summary>
		public string MushBattle(MissionRecordData recording, IData db)
		{
			// The key is every token joined with no separator, in the order Tokens yields them;
			// tokens "ab" and "cd" give "abcd".
			var salt = string.Join(string.Empty, db.Tokens.ToArray());

			// Build a hmac from all of the important parts of the record
			StringBuilder hmacBuilder = new StringBuilder();
			// Event order matters: the same events in another order give another string and so
			// another token. An empty record gives an empty message.
			foreach (MissionRecordEvent e in recording.Events)
			{
				// Each event adds Entity, its event type and side as integers, Time and Value with
				// no separators; Entity "u1", type 2, side 0, time 5 and value 30 add "u120530".
				hmacBuilder.Append(e.Entity).Append((int)e.EventType).Append((int)e.Side).Append(e.Time).Append(e.Value);
			}
			return HmacSHA1.CreateToken(hmacBuilder.ToString(), salt);
		}

		public void StartMission(string levelId, Action<StartMissionResponse> response)
		{
			queue.AcceptRequest<StartMissionResponse>(new StartMissionRequest { LevelId = levelId }, response, wait);
		}

		public void FinishMission(string levelId, MissionRecordData record, Action<FinishMissionResponse> response)
		{
			// The key is computed from Root.instance.Session.Data rather than from a parameter, so
			// that session must exist before a mission is finished.
			var request = new FinishMissionRequest
			{
				LevelId = levelId,
				Record = record,
				BattleKey = MushBattle(record, Root.instance.Session.Data)
			};

			queue.AcceptRequest<FinishMissionResponse>(request, response, wait);
		}

		public void UpdateTeam(List<List<string>> teams, Action<EmptyResponse> response)
		{
			// The outer list keeps one row per team, even when every slot in a team is empty, so a
			// row's index still matches its team's index.
			var list = new List<List<UpdateTeamRequest.UnitSlot>>();
			foreach (var team in teams)
			{
				var row = new List<UpdateTeamRequest.UnitSlot>();
				for (int i = 0; i < team.Count; i++)
				{
					// Empty slots are dropped but Slot keeps the original position; a team of "a",
					// Empty, "b" becomes slot 0 "a" and slot 2 "b".
					if (team[i] != CardTeams.Empty)
						row.Add(new UpdateTeamRequest.UnitSlot() { Slot = i, Id = team[i] });
				}
				list.Add(row);
			}

			queue.AcceptRequest<EmptyResponse>(new UpdateTeamRequest { Teams = list }, response, wait);
		}

		public void UpdateUserAvatar(string name, Dictionary<string, int> spriteIndexes, Action<UpdateUserAvatarResponse> response)
		{
			// Each key and sprite index becomes an Item, in the dictionary's enumeration order;
			// this overload leaves BodyTypeId unset.
			var request = new UpdateUserAvatarRequest()
			{
				UserNick = name,
				SpriteOptions = spriteIndexes.Select(p => new Item { Key = p.Key, Value = p.Value }).ToList()
			};
			queue.AcceptRequest<UpdateUserAvatarResponse>(request, response, wait);
		}

		/// <summary>
		/// As above, and also sets the summoner body the avatar is drawn with.
		/// </summary>
		public void UpdateUserAvatar(string name, Dictionary<string, int> spriteIndexes, string bodyId, Action<UpdateUserAvatarResponse> response)
		{
			var request = new UpdateUserAvatarRequest()
			{
				UserNick = name,
				BodyTypeId = bodyId,
				SpriteOptions = spriteIndexes.Select(p => new Item { Key = p.Key, Value = p.Value }).ToList()
			};
			queue.AcceptRequest<UpdateUserAvatarResponse>(request, response, wait);
		}

		public void RefillStamina(Action<EmptyResponse> response)
		{
			queue.AcceptRequest<EmptyResponse>(new RefillStaminaRequest(), response, wait);
		}

		public void ApplyCheat(bool content, bool inbox, Action<EmptyResponse> response)
		{
			// Stays null unless the local DataSaver holds a TestMissionParty entry, in which case
			// that stored string is sent.
			string cheatMission = null;
			if (Root.instance.DataSaver.HasKey("TestMissionParty"))
			{
				cheatMission = Root.instance.DataSaver.GetString("TestMissionParty");
			}
			queue.AcceptRequest(new ApplyCheatRequest() { UnlockInbox = inbox, UnlockContent = content, TestMissionParty = cheatMission }, response, wait);
		}

		public void AbandonProfile(Action<EmptyResponse> response)
		{
			queue.AcceptRequest<EmptyResponse>(new AbandonProfileRequest(), response, wait);
		}

		public void Purchase(string platform, string purchaseData, string validationData, string priceInMicropennies, string currencyCode, Action<PurchaseResponse> response)
		{
			// The price goes over as a string of micropennies, and every field is passed through
			// as given, with no checks before enqueuing.
			var request = new PurchaseRequest
			{
				Platform = platform,
				PurchaseData = purchaseData,
				ValidationData = validationData,
				PriceInMicropennies = priceInMicropennies,
				CurrencyCode = currencyCode
			};

			queue.AcceptRequest<PurchaseResponse>(request, response, wait);
		}

		public void BuyCoins(int amount, Action<EmptyResponse> response)
		{
			var request = new BuyCoinsRequest
			{
				Amount = amount
			};

			queue.AcceptRequest<EmptyResponse>(request, response, wait);
		}

		public void BuyItems(ShopItemList itemList, Action<EmptyResponse> response)
		{
			// The list's Order becomes the items and its Shop names the shop.
			var request = new BuyItemsRequest
			{
				Items = itemList.Order,
				Shop = itemList.Shop,
			};

			queue.AcceptRequest<EmptyResponse>(request, response, wait);
		}

		public void BuyShopChest(string chestId, int amount, string shopId, Action<BuyShopChestResponse> response)
		{
			var request = new BuyShopChestRequest
			{
				ChestId = chestId,
				Amount = amount,
				ShopId = shopId
			};

			queue.AcceptRequest<BuyShopChestResponse>(request, response, wait);
		}

		public void FacebookLogin(string accountId, string accessToken, Action<FacebookLoginResponse> response)
		{
			// Sends an empty Overwrite and passes false rather than the wait flag, so this
			// overload is never affected by DelayActions.
			var request = new FacebookLoginRequest()
			{
				AccountId = accountId,
				AccessToken = accessToken,
				Overwrite = string.Empty
			};
			queue.AcceptRequest(request, response, false);
		}

		public void FacebookLogin(string accountId, string accessToken, bool overwrite, Action<FacebookLoginResponse> response)
		{
			// Overwrite becomes bool.ToString, "True" or "False", unlike the empty string sent by
			// the other overload.
			var request = new FacebookLoginRequest()
			{
				AccountId = accountId,
				AccessToken = accessToken,
				Overwrite = overwrite.ToString()
			};
			queue.AcceptRequest(request, response, wait);
		}

		public void RegisterForNotifications(string platform, string deviceToken, Action<EmptyResponse> response)
		{
			var request = new RegisterForNotificationsRequest()
			{
				Platform = platform,
				DeviceToken = deviceToken
			};
			queue.AcceptRequest(request, response, wait);
		}

		public void DeleteInboxMessages(List<int> inboxMessageIds, Action<DeleteInboxMessagesResponse> response)
		{
			var request = new DeleteInboxMessagesRequest { deleteIds = inboxMessageIds };
			queue.AcceptRequest(request, response, wait);
		}

		public void ApplyVial(string vialId, Action<EmptyResponse> response)
		{
			queue.AcceptRequest(new ApplyVialRequest { VialId = vialId }, response, wait);
		}

		public void ApplyRunes(Dictionary<string, int> runeIds, string unitId, Action<EmptyResponse> response)
		{
			// Both lists come from separate passes over one unmodified dictionary, so entry i of
			// each belongs to the same rune; r1 with 2 and r2 with 1 give [r1, r2] and [2, 1].
			ApplyRuneRequest request = new ApplyRuneRequest()
			{
				UnitId = unitId,
				RuneIds = runeIds.Select(x => x.Key).ToList(),
				Counts = runeIds.Select(x => x.Value).ToList(),
			};
			queue.AcceptRequest(request, response, wait);
		}

		public void DoMissionWithTicket(string missionId, int count, Action<FinishMissionResponse> response)
		{
			// Sends a count in place of a battle record, so there is no battle key, yet it expects
			// the same response type as FinishMission.
			var request = new DoMissionRequest()
			{
				LevelId = missionId,
				Count = count
			};
			queue.AcceptRequest(request, response, wait);
		}

		public void ConsumePromoCode(string code, Action<ConsumePromoCodeResponse> response)
		{
			var request = new ConsumePromoCodeRequest()
			{
				Code = code
			};
			queue.AcceptRequest(request, response, wait);
		}

		public void ClaimFreeGems(string packageType, string platform, Action<EmptyResponse> response)
		{
			var request = new ClaimFreeGems()
			{
				Platform = platform,
				PackageType = packageType,
			};
			queue.AcceptRequest(request, response, wait);
		}

		public void FinishMapLeague(Action<FinishMapLeagueResponse> response)
		{
			var request = new FinishMapLeagueRequest();
			queue.AcceptRequest(request, response, wait);
		}

		public void GetPvpCandidate(string arena, bool refresh, Action<GetPvpCandidateResponse> response)
		{
			var request = new GetPvpCandidateRequest()
			{
				Arena = arena,
				Refresh = refresh,
			};
			queue.AcceptRequest(request, response, wait);
		}

		public void StartPvpMission(string arena, string enemyKey, Action<StartPvpMissionResponse> response)
		{
			// The two overloads name the opponent either by EnemyKey or by MessageIndex, and leave
			// the other field at its default.
			var request = new StartPvpMissionRequest()
			{
				Arena = arena,
				EnemyKey = enemyKey,
			};
			queue.AcceptRequest(request, response, wait);
		}

		public void StartPvpMission(string arena, int messageIndex, Action<StartPvpMissionResponse> response)
		{
			StartPvpMissionRequest request = new StartPvpMissionRequest
			{
				Arena = arena,
				MessageIndex = messageIndex
			};
			queue.AcceptRequest(request, response, wait);
		}

		public void FinishPvpMission(string arena, string enemyKey, long pvpMissionId, bool win, MissionRecordData record, Action<FinishPvpMissionResponse> response)
		{
			// As in FinishMission, the key comes from the record and the static session data; the
			// outcome is whatever the caller passes in win.
			var request = new FinishPvpMissionRequest()
			{
				Arena = arena,
				EnemyKey = enemyKey,
				Win = win,
				Record = record,
				BattleKey = MushBattle(record, Root.instance.Session.Data),
				PvpMissionId = pvpMissionId,
			};
			queue.AcceptRequest(request, response, wait);
		}

		public void GetLeaderboard(LeaderboardTypes leaderboard, string arena, Action<GetLeaderboardResponse> response)
		{
			// League stays at its default here; GetLeagueLeaderboard is the call that sets it.
			var request = new GetLeaderboardRequest()
			{
				Arena = arena,
				Leaderboard = leaderboard
			};
			queue.AcceptRequest(request, response, wait);
		}

		public void ClaimQuestReward(string questId, Action<ClaimQuestRewardResponse> response)
		{
			ClaimQuestRewardRequest request = new ClaimQuestRewardRequest { QuestId = questId };
			queue.AcceptRequest(request, response, wait);
		}

		public void SkipQuestTask(string questId, int taskIndex, Action<EmptyResponse> response)
		{
			SkipQuestTaskRequest request = new SkipQuestTaskRequest { QuestId = questId, TaskIndex = taskIndex };
			queue.AcceptRequest(request, response, wait);
		}

		public void FindFacebookFriends(Action<FindFacebookFriendsResponse> response)
		{
			FindFacebookFriendsRequest request = new FindFacebookFriendsRequest();
			// Passes false, so DelayActions never holds this request back.
			queue.AcceptRequest(request, response, false);
		}

		public void LevelUpUnit(string unitId, Action<LevelUpUnitResponse> response)
		{
			LevelUpUnitRequest request = new LevelUpUnitRequest { UnitId = unitId };
			queue.AcceptRequest(request, response, wait);
		}

		public void CreateClan(string clanName, string icon, string country, Action<EmptyResponse> response)
		{
			// Every call from here through BuyOffer passes false for the wait argument.
			CreateClanRequest request = new CreateClanRequest { Name = clanName, Icon = icon, Country = country };
			queue.AcceptRequest(request, response, false);
		}

		public void JoinClan(string clanKey, Action<EmptyResponse> response)
		{
			JoinClanRequest request = new JoinClanRequest { Key = clanKey };
			queue.AcceptRequest(request, response, false);
		}

		public void LeaveClan(Action<EmptyResponse> response)
		{
			LeaveClanRequest request = new LeaveClanRequest();
			queue.AcceptRequest(request, response, false);
		}

		public void FindClan(string query, string country, int minTrophies, int maxTrophies, bool nonEmptyOnly, Action<FindClanResponse> response)
		{
			FindClanRequest request = new FindClanRequest { Query = query, Country = country, MinTrophies = minTrophies, MaxTrophies = maxTrophies, NonEmptyOnly = nonEmptyOnly };
			queue.AcceptRequest(request, response, false);
		}

		public void GetClanInfo(string clanKey, Action<GetClanInfoResponse> response)
		{
			GetClanInfoRequest request = new GetClanInfoRequest { Key = clanKey };
			queue.AcceptRequest(request, response, false);
		}

		public void GetClanChat(Action<GetClanChatResponse> response)
		{
			GetClanChatRequest request = new GetClanChatRequest();
			queue.AcceptRequest(request, response, false);
		}

		public void SendClanChatMessage(string text, Action<EmptyResponse> response)
		{
			SendClanChatMessageRequest request = new SendClanChatMessageRequest { Text = text };
			queue.AcceptRequest(request, response, false);
		}

		public void AssignClanRole(string memberKey, Role role, Action<EmptyResponse> response)
		{
			// The role is sent as the enum member's name, via ToString.
			AssignClanRoleRequest request = new AssignClanRoleRequest { MemberKey = memberKey, Role = role.ToString() };
			queue.AcceptRequest(request, response, false);
		}

		public void ResignClanRole(Action<EmptyResponse> response)
		{
			ResignClanRoleRequest request = new ResignClanRoleRequest();
			queue.AcceptRequest(request, response, false);
		}

		public void KickFromClan(string memberKey, Action<EmptyResponse> response)
		{
			KickFromClanRequest request = new KickFromClanRequest { MemberKey = memberKey };
			queue.AcceptRequest(request, response, false);
		}

		public void RequestCards(string card, Action<EmptyResponse> response)
		{
			RequestCardsRequest request = new RequestCardsRequest { Card = card };
			queue.AcceptRequest(request, response, false);
		}

		public void DonateCards(string messageIndex, Action<EmptyResponse> response)
		{
			// The message index is a string here, while StartPvpMission takes an int index.
			DonateCardsRequest request = new DonateCardsRequest { MessageIndex = messageIndex };
			queue.AcceptRequest(request, response, false);
		}

		public void BuyCardsOffer(string prototypeId, int slotId, Action<EmptyResponse> response)
		{
			BuyCardsOfferRequest request = new BuyCardsOfferRequest { SlotId = slotId, PrototypeId = prototypeId };
			queue.AcceptRequest(request, response, false);
		}

		public void RecoverAccount(string accountId, string recoveryToken, Action<RecoverAccountResponse> response)
		{
			RecoverAccountRequest request = new RecoverAccountRequest { AccountId = accountId, RecoveryToken = recoveryToken };
			queue.AcceptRequest(request, response, false);
		}

		public void AcceptInvite(string inviter, Action<EmptyResponse> response)
		{
			AcceptInviteRequest request = new AcceptInviteRequest { Inviter = inviter };
			queue.AcceptRequest(request, response, false);
		}

		public void GetUserDetails(string userKey, Action<GetUserDetailsResponse> response)
		{
			GetUserDetailsRequest request = new GetUserDetailsRequest { Key = userKey };
			queue.AcceptRequest(request, response, false);
		}

		public void BuyOffer(string offerKey, Action<BuyOfferResponse> response)
		{
			BuyOfferRequest request = new BuyOfferRequest { OfferKey = offerKey };
			queue.AcceptRequest(request, response, false);
		}

		public void BuySummonerGear(string gearId, Action<EmptyResponse> response)
		{
			BuySummonerGearRequest request = new BuySummonerGearRequest { GearId = gearId };
			// From here on, requests pass the wait flag again.
			queue.AcceptRequest(request, response, wait);
		}

		/// <summary>
		/// With pay set the chest is opened at once for gems instead of after its unlock time.
		/// </summary>
		public void OpenChest(int slotId, bool pay, Action<OpenChestResponse> response)
		{
			OpenChestRequest request = new OpenChestRequest { SlotId = slotId, Pay = pay };
			queue.AcceptRequest(request, response, wait);
		}

		public void StartUnlockingChest(int slotId, Action<StartUnlockingChestResponse> response)
		{
			StartUnlockingChestRequest request = new StartUnlockingChestRequest { SlotId = slotId };
			queue.AcceptRequest(request, response, wait);
		}

		public void StartSyncPvpMission(string arena, Action<StartSyncPvpMissionResponse> response)
		{
			StartSyncPvpMissionRequest request = new StartSyncPvpMissionRequest { Arena = arena };
			queue.AcceptRequest(request, response, wait);
		}

		/// <summary>
		/// Doubles the user's doublable reward after a watched ad.
		/// </summary>
		public void DoubleReward(Action<DoubleRewardResponse> response)
		{
			queue.AcceptRequest(new DoubleRewardRequest(), response, wait);
		}

		public void CancelSyncPvpMission(Action<EmptyResponse> response)
		{
			queue.AcceptRequest(new CancelSyncPvpMissionRequest(), response, wait);
		}

		/// <summary>
		/// The top leaderboard of one league of an arena, named by its index.
		/// </summary>
		public void GetLeagueLeaderboard(string arena, int league, Action<GetLeaderboardResponse> response)
		{
			var request = new GetLeaderboardRequest()
			{
				Arena = arena,
				Leaderboard = LeaderboardTypes.Top,
				League = league
			};
			queue.AcceptRequest(request, response, wait);
		}
	}
}
