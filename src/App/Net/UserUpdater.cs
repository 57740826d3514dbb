/*
 * Applies a server response to the session's cached user profile. UpdateFrom receives named JSON
 * sections and sends each one that is present to its own Update method, which rebuilds that part
 * of the profile from scratch. After writing, most sections notify listeners through session.User,
 * but only when that object exists. The match-profile section is always applied last. The two
 * public static readers parse customization and other players' public info without touching the
 * session.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using App.Usr.Data;
using App.Usr.Data.Inbox;
using System.Linq;

namespace App.Net {
    /// <summary>
    /// Both the session and the profile reference are captured once in the constructor, so every
    /// Update method writes into the UserProfile that the session held at that moment.
    /// </summary>
    public class UserUpdater {
        private readonly Session session;
        private readonly App.Usr.Data.UserProfile user;

        private readonly InboxMessageFactory MessageFactory;

        public UserUpdater(Session session) {
            this.session = session;
            this.user = session.UserProfile;

            this.MessageFactory = new InboxMessageFactory(session);
        }

        /// <summary>
        /// Sections absent from userProfile leave their part of the profile untouched. matchProfile
        /// is applied on every call, so it must not be null and must carry trophies, leagueIndexes,
        /// clanKey and teamPower.
        /// </summary>
        public void UpdateFrom(Dictionary<string, JObject> userProfile, JObject matchProfile) {
            JObject value;
            if (userProfile.TryGetValue("currentMission", out value)) UpdateCurrentMission(value);
            if (userProfile.TryGetValue("progress", out value)) UpdateProgress(value);
            if (userProfile.TryGetValue("property", out value)) {
                UpdateProperty(value);
                // CurrencyChanged is raised only for the property section, after stamina and both
                // currencies are written, so listeners read the new values.
                if (session.User != null)
                    session.User.CurrencyChanged();
            }
            if (userProfile.TryGetValue("stolableProperty", out value)) UpdateStolableProperty(value);
            if (userProfile.TryGetValue("units", out value)) UpdateUnits(value);
            if (userProfile.TryGetValue("visual", out value)) UpdateVisual(value);
            if (userProfile.TryGetValue("info", out value)) UpdateInfo(value);
            if (userProfile.TryGetValue("questprogress", out value)) UpdateQuestProgress(value);
            if (userProfile.TryGetValue("analyticsdata", out value)) UpdateAnalyticsData(value);
            if (userProfile.TryGetValue("inbox", out value)) UpdateInbox(value);
            if (userProfile.TryGetValue("offers", out value)) UpdateOffers(value);
            UpdateFromMatchProfile(matchProfile);
        }

        /// <summary>
        /// The trophy and league maps are replaced rather than merged, so any key absent from the
        /// response disappears. A missing trophies or leagueIndexes token makes ToList throw.
        /// </summary>
        private void UpdateFromMatchProfile(JObject matchProfile) {
            user.Trophies = new Dictionary<string, int>();
            foreach (JProperty property in matchProfile["trophies"].ToList()) user.Trophies.Add(property.Name, (int)property);
            user.LeagueIndexes = new Dictionary<string, int>();
            foreach (JProperty property in matchProfile["leagueIndexes"].ToList()) user.LeagueIndexes.Add(property.Name, (int)property);
            user.ClanKey = (string)matchProfile["clanKey"];
            user.TeamPower = (int)matchProfile["teamPower"];
        }

        /// <summary>
        /// LastBattle is updated in place rather than replaced.
        /// </summary>
        private void UpdateCurrentMission(JObject data) {
            var lastBattle = user.LastBattle;
            lastBattle.MissionId = (string)data["missionId"];
            lastBattle.FriendId = (string)data["friendId"];
            List<string> unitIds = new List<string>();
            int count = 0;
            foreach (JToken token in data["unitIds"].ToList()) {
                count++;
                unitIds.Add((string)token);
            }
            while (count++ < CardTeams.MaxInTeam) unitIds.Add(CardTeams.Empty);
            lastBattle.Units = unitIds;
        }

        /// <summary>
        /// Public and static so the same parsing serves both the user's own visual section and
        /// other players' visual blocks read by ReadUserInfo.
        /// </summary>
        public static CustomizationConfig ReadCustomization(JToken data) {
            CustomizationConfig config = new CustomizationConfig();
            config = new CustomizationConfig {
                BodyId = (string)data["bodyTypeId"]
            };
            // A missing or empty bodyTypeId falls back to the default body.
            if (string.IsNullOrEmpty(config.BodyId)) {
                config.BodyId = "SummonerMale";
            }
            // Each property of the sprites object becomes a name-to-int entry. A repeated name
            // would make ToDictionary throw.
            config.SpriteOptions = data["sprites"].ToDictionary<JToken, string, int>(delegate(JToken key) {
                return ((JProperty) key).Name;
            }, key => (int) ((JProperty) key));
            config.ProfilePhotoUrl = (string) data["profilePhotoUrl"];
            return config;
        }

        /// <summary>
        /// Reads another player's public profile. A null token yields null rather than an
        /// exception, but every other required field must be present.
        /// </summary>
        public static UserInfo ReadUserInfo(JToken data) {
            if (data == null) return null;

            UserInfo info = new UserInfo();
            info.Key = (string)data["key"];
            info.Id = (string)data["id"];
            // The nick falls back to the id when absent, so Name is null only if both are missing.
            info.Name = (string)data["nick"] ?? (string)data["id"];
            info.LastKnownLevel = (int)data["level"];
            info.LastMainMissionId = (string)data["highestMissionId"];
            info.LastKnownTrophies = new Dictionary<string, int>();
            foreach (JProperty property in data["trophies"].ToList()) info.LastKnownTrophies.Add(property.Name, (int)property);
            info.LeagueIndexes = new Dictionary<string, int>();
            foreach (JProperty property in data["leagueIndexes"].ToList()) info.LeagueIndexes.Add(property.Name, (int)property);
            info.Units = new List<PublicUnit>();
            info.Customization = ReadCustomization(data["visual"]);
            // teamPower is optional here and defaults to 0, unlike in the match profile, where it
            // is required.
            info.TeamPower = data["teamPower"] != null ? (int)data["teamPower"] : 0;
            // Each team entry becomes a PublicUnit with its level, prototype id and equipped perk
            // ids.
            foreach (JToken unit in data["team"].ToList()) {
                info.Units.Add(new PublicUnit {
                    Level = (int)unit["level"],
                    Id = (string)unit["prototypeId"],
                    EquippedPerks = unit["equippedPerks"].Select(x => (string)x).ToList(),
                });
            }
            return info;
        }

        /// <summary>
        /// The inbox is rebuilt wholesale. A missing lastId becomes 0 through the null-coalescing
        /// fallback before the int cast.
        /// </summary>
        private void UpdateInbox(JObject data) {
            user.Inbox = new UserInbox();
            user.Inbox.LastId = (int)(data["lastId"] ?? 0);
            user.Inbox.Messages = MessageFactory.ParseMessages(data["messages"]);
            if (session.User != null) {
                session.User.Events.FireInboxUpdated();
            }
        }

        /// <summary>
        /// Completed missions are keyed by missionId, so a duplicate id in records makes
        /// Dictionary.Add throw.
        /// </summary>
        private void UpdateProgress(JObject data) {
            Progress progress = new Progress();
            progress.MinionsKilled = (int)data["minionsKilled"];
            progress.PveBattlesWon = (int)data["pveMissionsWon"];
            progress.PvpBattlesWon = (int)data["pvpMissionsWon"];

            var completedMissions = new Dictionary<string, Progress.MissionRecord>();
            foreach (JToken record in data["records"].ToList()) {
                var lastRun = record["lastRun"];
                // A record without lastRun gets DateTime.MinValue.
                var missionRecord = new Progress.MissionRecord(lastRun == null ? DateTime.MinValue : session.ServerTimeToLocalTime(((DateTime) lastRun).ToLocalTime()));
                completedMissions.Add((string)record["missionId"], missionRecord);
            }
            progress.CompletedMissions = completedMissions;
            user.Progress = progress;
        }

        private void UpdateInfo(JObject userInfo) {
            // The level-up event needs a previous level other than 0, so the first load from an
            // empty profile stays silent. Going from 4 to 5 fires it, while a drop from 5 to 4
            // does not.
            int prevLevel = user.Level;
            user.Level = (int)userInfo["level"];
            if (session.User != null && prevLevel != 0 && prevLevel < user.Level) {
                session.User.Events.FireLeveledUp(user.Level);
            }

            // Unlike the level check, any XP change fires the event, including the first load from
            // 0.
            int prevXp = user.CurrentXp;
            user.CurrentXp = (int)userInfo["xp"];
            if (session.User != null && prevXp != user.CurrentXp) {
                session.User.Events.FireXpChanged(user.CurrentXp);
            }
            
            user.Name = (string)userInfo["nick"];
            user.Id = (string)userInfo["id"];
            user.WorldVersion = (string)userInfo["version"];

            // Both timed lists are replaced on every update. When the element is missing, the list
            // is left empty rather than keeping earlier entries.
            var timedEffectsElement = userInfo["timedEffects"];
            user.TimedEffects = new List<TimedUserEffect>();
            if (timedEffectsElement != null) {
                var timedEffectsArray = timedEffectsElement.ToList();
                foreach (var timedEffect in timedEffectsArray) {
                    user.TimedEffects.Add(new TimedUserEffect {
                        EffectType = (string)timedEffect["effectType"],
                        LastsUntil = session.ServerTimeToLocalTime(((DateTime)timedEffect["lastsUntil"]).ToLocalTime()),
                        StartedAt = session.ServerTimeToLocalTime(((DateTime)timedEffect["startedAt"]).ToLocalTime()),
                        Counter = (int)timedEffect["counter"]
                    });
                }
            }

            var timedLocksElement = userInfo["timedLocks"];
            user.TimedLocks = new List<TimedUserEffect>();
            if (timedLocksElement != null) {
                var timedLocksArray = timedLocksElement.ToList();
                foreach (var timedEffect in timedLocksArray) {
                    user.TimedLocks.Add(new TimedUserEffect {
                        EffectType = (string)timedEffect["effectType"],
                        LastsUntil = session.ServerTimeToLocalTime(((DateTime)timedEffect["lastsUntil"]).ToLocalTime()),
                        StartedAt = session.ServerTimeToLocalTime(((DateTime)timedEffect["startedAt"]).ToLocalTime()),
                        Counter = (int)timedEffect["counter"]
                    });
                }
            }
        }

        /// <summary>
        /// The stamina object is created once and then reused, so later updates mutate the same
        /// TimedCurrency.
        /// </summary>
        private void UpdateProperty(JObject data) {
            if (user.Stamina == null) user.Stamina = new TimedCurrency();
            user.Stamina.MaxValue = (int)data["staminaMax"];
            user.Stamina.Value = (int)data["stamina"];
            // The server refill value passes through the session's time conversion and is then
            // divided by 1000 before the int cast. A value of 1234567 gives 1234.
            user.Stamina.LastTickTime = (int)(session.ServerTimeToLocalTime((long)data["staminaLastRefill"])/1000);
            // ServerUpdate runs after MaxValue, Value and LastTickTime are all set, so it sees a
            // consistent state.
            user.Stamina.ServerUpdate();            
            user.HardCurrency = (int)data["hard"];
            user.SoftCurrency = (int)data["soft"];
        }

        private void UpdateStolableProperty(JObject data) {
        }

        /// <summary>
        /// Builds a fresh CardTeams and swaps it in whole. The had copy keeps the cards from before
        /// the update, for comparison afterwards.
        /// </summary>
        private void UpdateUnits(JObject data) {
            CardTeams cards = new CardTeams();
            var had = new Dictionary<string, CardInfo>(user.Cards.OwnedCards);

            foreach (JToken each in data["all"].ToList()) {
                user.Cards.OwnedCards.Clear();

                CardInfo card = new CardInfo();
                card.Id = (string)each["typeId"];
                card.DefinitionId = (string)each["typeId"];
                card.Count = (int)each["count"];
                card.Level = (int)each["level"];
                card.EquippedPerks = each["perks"].Select(x => (string)x).ToList();

                if (session.Data != null)
                    card.SetUnitDefinition(session.Data);
                // Cards are keyed by typeId, so a repeated typeId throws.
                cards.OwnedCards.Add(card.Id, card);
            }

            cards.Teams = new List<Dictionary<int, string>>();
            // Each team is an array of slot objects, mapped as slot number to card id. A repeated
            // Slot within one team throws.
            foreach (JArray team in data["teams"].Cast<JArray>().ToList()) {
                var slots = new Dictionary<int, string>();
                foreach (JToken slotData in team) {
                    slots.Add((int)slotData["Slot"], (string)slotData["Id"]);
                }
                cards.Teams.Add(slots);
            }

            user.Cards = cards;
            // Ids present now but absent before are reported together in one event. Cards that
            // vanished raise no event.
            var addedIds = cards.OwnedCards.Keys.Except(had.Keys).ToList();
            if (session.User != null && addedIds.Count > 0) {
                session.User.Events.FireUnitsAdded(addedIds);
            }
            CardInfo old;
            // A card owned both before and after fires FireUnitUpdated only when its count or
            // level changed. Changes to perks alone raise nothing.
            foreach (var card in cards.OwnedCards.Values)
                if (session.User != null && had.TryGetValue(card.Id, out old) && (old.Count != card.Count || old.Level != card.Level))
                    session.User.Events.FireUnitUpdated(card.Id);
        }

        /// <summary>
        /// VisualChanged runs only after the new customization is stored.
        /// </summary>
        private void UpdateVisual(JObject data) {
            user.Customization = ReadCustomization(data);
            if (session.User != null) {
                session.User.VisualChanged();
            }
        }

        /// <summary>
        /// The quest progress is rebuilt from scratch on every update.
        /// </summary>
        private void UpdateQuestProgress(JObject data) {
            user.QuestProgress = new QuestProgress();

            foreach (JToken each in data["progress"].ToList()) {
                string questId = (string) each["questId"];
                List<int> questTaskProgress = ((JArray)each["progress"]).Select(x => (int)x).ToList();

                // When game data is loaded, progress for quests it does not define is dropped.
                // Without game data, every entry is kept.
                if (session.Data != null && !session.Data.Quests.ContainsKey(questId)) {
                    continue;
                }

                user.QuestProgress.Progress.Add(new QuestProgress.ProgressData() {
                    Id = questId,
                    TaskProgress = questTaskProgress,
                });
            }
            user.QuestProgress.Claimed = ((JArray)data["claimed"]).Select(x => (string)x).ToList();
            //in case the user already claimed a quest that no longer exists in the game data, from now on it should be ignored
            if (session.Data != null) user.QuestProgress.Claimed.RemoveAll(questId => !session.Data.Quests.ContainsKey(questId));

            // Both regeneration times require the regeneration object with Daily and Weekly
            // entries, and each passes through the session's time conversion.
            user.QuestProgress.DailyRegenerationTimestamp = session.ServerTimeToLocalTime((long)data["regeneration"]["Daily"]);
            user.QuestProgress.WeeklyRegenerationTimestamp = session.ServerTimeToLocalTime((long)data["regeneration"]["Weekly"]);
            if (session.User != null) {
                session.User.Events.FireQuestProgressUpdated();
            }
        }
        
        /// <summary>
        /// Every analytics field is required, and each is read as a long.
        /// </summary>
        private void UpdateAnalyticsData(JObject data) {
            user.AnalyticsData = new AnalyticsData();
            user.AnalyticsData.LastSessionStartTimestamp = (long) data["lastSessionStartTimestamp"];
            user.AnalyticsData.SessionNumber = (long) data["sessionNumber"];
            user.AnalyticsData.TotalTimeInGameInPreviousSessions = (long) data["totalTimeInGameInPreviousSessions"];
            user.AnalyticsData.PvpMatchesPlayed = (long) data["pvpMatchesPlayed"];
            user.AnalyticsData.PveMatchesPlayed = (long) data["pveMatchesPlayed"];
        }

        /// <summary>
        /// The offer list is rebuilt on every update.
        /// </summary>
        private void UpdateOffers(JObject data) {
            user.Offers = new Offers();
            
            foreach (JToken offer in data["cardOffers"].ToList()) {
                string prototypeId = (string) offer["prototypeId"];
                int baseSCCost = 0;
                int baseHCCost = 0;
                // When baseSC is present, it supplies the soft cost and baseHC supplies the hard
                // cost. Otherwise, baseCost supplies the hard cost and the soft cost stays 0. So
                // {baseSC:100, baseHC:5} gives 100/5, and {baseCost:20} gives 0/20.
                if (offer["baseSC"] != null) {
                    baseSCCost = (int)offer["baseSC"];
                } else {
                    baseHCCost = (int)offer["baseCost"];
                }
                if (offer["baseSC"] != null) {
                    baseHCCost = (int)offer["baseHC"];
                }
                user.Offers.CardOffers.Add(new Offers.CardOfferData() {
                    PrototypeId = prototypeId,
                    BaseSCCost = baseSCCost,
                    BaseHCCost = baseHCCost,
                });
            }
            // Purchases are stored as a plain list of ints, in the order the server sent them.
            user.Offers.CardOfferPurchases = ((JArray)data["cardOfferPurchases"]).Select(x => (int)x).ToList();
            user.Offers.RegenerationTimestamp = session.ServerTimeToLocalTime((long)data["cardOfferRefreshTimestamp"]);
        }
    }
}
