/*
 * Names the experiment flags the app knows and answers whether a flag is on for the current data.
 * The string constants are the flag keys, Experiments gathers all of them into one static list,
 * and an instance holds a name-to-bool map that callers assign through Data and query through
 * Passes.
 */
using System.Collections.Generic;

namespace App {
    public class Experimentation {
        public const string CheatEnabled = "cheat_enabled";
        public const string DailySupplies = "daily_supplies";
        public const string AskForPushPermissionLater = "ask_for_push_permission_later";

        public const string TutFlowMay = "FlowMay";
        public const string TutFlowV2 = "FlowV2";
        public const string TutFlowV3 = "FlowV3";

        public const string AB_InBackground = "ab_background_download";
        public const string AB_ParallelDownload = "ab_parallel_download";

        public const string AppInvites = "app_invites";

        public const string CheatDifficulty = "cheat_difficulty";

        public const string TranslatorTools = "translator_tools";

        public const string Campaign_Like_Pvp = "campaign_like_pvp";

        public const string CardOffers = "card_offers";

        public const string ChooseName = "choose_name";

        public const string CumulativeStamina = "cumulative_stamina";

        public const string PveOnlyOnce = "pve_only_once";

        public const string PveWithPvpAI = "pve_with_pvp_ai";

        public const string ArenaRevenge = "arena_revenge";

        public const string InfiniteStamina = "infinite_stamina";
        
        public const string FastFreeChest = "fast_free_chest";

        /// <summary>
        /// Holds all twenty constants above in its own order; a new constant appears here only if
        /// it is added by hand.
        /// </summary>
        public static readonly List<string> Experiments = new List<string> {
            CheatEnabled,
            DailySupplies,
            AskForPushPermissionLater,
            TutFlowMay, TutFlowV2, TutFlowV3,
            AB_InBackground,
            AB_ParallelDownload,
            AppInvites,
            CheatDifficulty,
            TranslatorTools,
            CardOffers,
            ChooseName,
            CumulativeStamina,
            PveOnlyOnce,
            PveWithPvpAI,
            ArenaRevenge,
            InfiniteStamina,
            Campaign_Like_Pvp,
            FastFreeChest
        };

        public Experimentation() {
            Data = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Only the setter is public, so callers replace the whole map and read it through Passes;
        /// assigning null makes the next Passes call throw.
        /// </summary>
        public Dictionary<string, bool> Data { private get; set; }

        /// <summary>
        /// An unknown name logs a warning and returns false, so a flag absent from Data reads as
        /// off.
        /// </summary>
        public bool Passes(string experimentName) {
            if (!Data.ContainsKey(experimentName)) {
                Dbg.Log.Warning("Experiment " + experimentName + " not found!");
                return false;
            }
            return Data[experimentName];
        }
    }
}
