/*
 * Each player action takes its request arguments plus a callback that receives the matching typed
 * response, and EmptyResponse marks the actions whose reply carries no data. Callers such as the
 * quest window and the shop confirmation pass lambdas or methods that update the UI when the
 * callback runs. DelayActions and FlushActions take no arguments and no callback.
 */
using System;
using System.Collections.Generic;

using App.Battle;
using App.Net;
using App.Net.Api;

namespace App.Usr
{
	/// <summary>
	/// The player actions that User exposes; NetActions sends each one to the server queue.
	/// </summary>
	public interface INetActions
	{
		void DelayActions();
		void FlushActions();
		void StartMission(string levelId, Action<StartMissionResponse> response);
		void FinishMission(string levelId, MissionRecordData record, Action<FinishMissionResponse> response);
		/// <summary>
		/// Sends several teams at once, each as its own list of strings.
		/// </summary>
		void UpdateTeam(List<List<string>> teams, Action<EmptyResponse> response);
		void UpdateUserAvatar(string name, Dictionary<string, int> spriteIndexes, Action<UpdateUserAvatarResponse> response);
		/// <summary>
		/// Same as the overload above, with an extra bodyId.
		/// </summary>
		void UpdateUserAvatar(string name, Dictionary<string, int> spriteIndexes, string bodyId, Action<UpdateUserAvatarResponse> response);
		void RefillStamina(Action<EmptyResponse> response);
		void ApplyCheat(bool content, bool inbox, Action<EmptyResponse> response);
		/// <summary>
		/// The price is passed as a string in micropennies, together with its currency code and the
		/// platform's purchase and validation data.
		/// </summary>
		void Purchase(string platform, string purchaseData, string validationData, string priceInMicropennies, string currencyCode, Action<PurchaseResponse> response);
		void BuyCoins(int amount, Action<EmptyResponse> response);
		/// <summary>
		/// The shop confirmation passes the store item's Value as chestId and its Amount as amount.
		/// </summary>
		void BuyShopChest(string chestId, int amount, string shopId, Action<BuyShopChestResponse> response);
		void FacebookLogin(string accountId, string accessToken, Action<FacebookLoginResponse> response);
		/// <summary>
		/// Adds an overwrite flag to the login above.
		/// </summary>
		void FacebookLogin(string accountId, string accessToken, bool overwrite, Action<FacebookLoginResponse> response);
		void RegisterForNotifications(string platform, string deviceToken, Action<EmptyResponse> response);
		void DeleteInboxMessages(List<int> inboxMessageIds, Action<DeleteInboxMessagesResponse> response);
		void ApplyVial(string vialId, Action<EmptyResponse> response);
		void ConsumePromoCode(string code, Action<ConsumePromoCodeResponse> response);
		void ClaimFreeGems(string packageType, string platform, Action<EmptyResponse> response);
		void GetPvpCandidate(string arena, bool refresh, Action<GetPvpCandidateResponse> response);
		void StartPvpMission(string arena, string enemyKey, Action<StartPvpMissionResponse> response);
		/// <summary>
		/// Starts a PvP mission from a message index instead of an enemy key.
		/// </summary>
		void StartPvpMission(string arena, int messageIndex, Action<StartPvpMissionResponse> response);
		/// <summary>
		/// The outcome and the mission record are reported together with the enemy key and the PvP
		/// mission id.
		/// </summary>
		void FinishPvpMission(string arena, string enemyKey, long pvpMissionId, bool win, MissionRecordData record, Action<FinishPvpMissionResponse> response);
		void GetLeaderboard(LeaderboardTypes leaderboard, string arena, Action<GetLeaderboardResponse> response);
		void FinishMapLeague(Action<FinishMapLeagueResponse> response);
		void ClaimQuestReward(string questId, Action<ClaimQuestRewardResponse> response);
		void FindFacebookFriends(Action<FindFacebookFriendsResponse> response);
		void LevelUpUnit(string unitId, Action<LevelUpUnitResponse> response);
		void CreateClan(string clanName, string icon, string country, Action<EmptyResponse> response);
		void JoinClan(string clanKey, Action<EmptyResponse> response);
		void LeaveClan(Action<EmptyResponse> response);
		void FindClan(string query, string country, int minTrophies, int maxTrophies, bool nonEmptyOnly, Action<FindClanResponse> response);
		void GetClanInfo(string clanKey, Action<GetClanInfoResponse> response);
		void GetClanChat(Action<GetClanChatResponse> response);
		void SendClanChatMessage(string text, Action<EmptyResponse> response);
		void BuyCardsOffer(string prototypeId, int slotId, Action<EmptyResponse> response);
		void RecoverAccount(string accountId, string recoveryToken, Action<RecoverAccountResponse> response);
		/// <summary>
		/// taskIndex is the task's position in the quest's task list, as the quest window sends it.
		/// </summary>
		void SkipQuestTask(string questId, int taskIndex, Action<EmptyResponse> response);
		void AcceptInvite(string inviter, Action<EmptyResponse> response);
		void GetUserDetails(string userKey, Action<GetUserDetailsResponse> response);
		void BuyOffer(string offerKey, Action<BuyOfferResponse> response);
		void BuySummonerGear(string gearId, Action<EmptyResponse> response);
		/// <summary>
		/// The pay flag travels with the slot id, next to the separate StartUnlockingChest for the
		/// same slot.
		/// </summary>
		void OpenChest(int slotId, bool pay, Action<OpenChestResponse> response);
		void StartUnlockingChest(int slotId, Action<StartUnlockingChestResponse> response);
		void StartSyncPvpMission(string arena, Action<StartSyncPvpMissionResponse> response);
		void CancelSyncPvpMission(Action<EmptyResponse> response);
		void DoubleReward(Action<DoubleRewardResponse> response);
		/// <summary>
		/// Like GetLeaderboard, but for one league number within an arena.
		/// </summary>
		void GetLeagueLeaderboard(string arena, int league, Action<GetLeaderboardResponse> response);
	}
}
