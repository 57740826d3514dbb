/*
 * Turns game ids and codes into display text. Most helpers map a known id to a string-table key,
 * fall back to a default key for anything else, and fetch the text for that key. Some helpers use
 * the caller's UiContext text manager, others the global Root.Instance.Text. The class also holds
 * small formatters for numbers, strike-through rich text, mission names and mission condition
 * descriptions.
 */
using UnityEngine;
using Lib.Ui;
using Lib.Res;
using App.Db;

namespace App.Ui
{
    public static class TextUtils
    {
        /// <summary>
        /// Uses an exact, case-sensitive match. Any id other than Silver, Gold, Diamond or Master,
        /// "Bronze" included, falls back to the bronze key.
        /// </summary>
        public static string GetLeagueName(string id, UiContext context)
        {
            string lblLeague = "STR_PVP_LEAGUE_BRONZE";
            if (id.Equals("Silver"))
                lblLeague = "STR_PVP_LEAGUE_SILVER";
            else if (id.Equals("Gold"))
                lblLeague = "STR_PVP_LEAGUE_GOLD";
            else if (id.Equals("Diamond"))
                lblLeague = "STR_PVP_LEAGUE_DIAMOND";
            else if (id.Equals("Master"))
                lblLeague = "STR_PVP_LEAGUE_MASTER";

            return context.TextManager.GetText(lblLeague);
        }

        /// <summary>
        /// Matches by substring and checks in order, so the first hit wins: an id containing both
        /// "silver" and "pvp" gets the silver name. An id containing none of the three gets the
        /// bronze name.
        /// </summary>
        public static string GetChestName(string chestId, UiContext context)
        {
            string lblChest = "STR_PVPSHOP_BRONZE_CHEST";
            if (chestId.Contains("silver"))
                lblChest = "STR_PVPSHOP_SILVER_CHEST";
            else if (chestId.Contains("golden"))
                lblChest = "STR_PVPSHOP_GOLD_CHEST";
            else if (chestId.Contains("pvp"))
                lblChest = "STR_PVPSHOP_MEDAL_CHEST";

            return context.TextManager.GetText(lblChest);
        }

        /// <summary>
        /// Uses the arena name of the first entry stored for this id in the session's Leagues data.
        /// </summary>
        public static string GetArenaName(string arenaId)
        {
            return Root.Instance.Text.GetText(Root.Instance.Session.Data.Leagues[arenaId][0].ArenaName);
        }

        /// <summary>
        /// Any unmatched class, "Ranger" included, gets the ranger key.
        /// </summary>
        public static string GetUnitClass(string unitClass, UiContext context)
        {
            string lblClass = "STR_RANGER";
            if (unitClass.Equals("Tank"))
                lblClass = "STR_TANK";
            else if (unitClass.Equals("Sorcerer"))
                lblClass = "STR_SORCERER";
            else if (unitClass.Equals("Fighter"))
                lblClass = "STR_FIGHTER";
            else if (unitClass.Equals("Wildcard"))
                lblClass = "STR_WILDCARD";

            return context.TextManager.GetText(lblClass);
        }

        /// <summary>
        /// Anything other than Rare, Legendary or Epic counts as common.
        /// </summary>
        public static string GetUnitRarity(string unitRarity, UiContext context)
        {
            string lblRarity = "STR_COMMON";
            if (unitRarity.Equals("Rare"))
                lblRarity = "STR_RARE";
            else if (unitRarity.Equals("Legendary"))
                lblRarity = "STR_LEGENDARY";
            else if (unitRarity.Equals("Epic"))
                lblRarity = "STR_EPIC";

            return context.TextManager.GetText(lblRarity);
        }

        /// <summary>
        /// Any unmatched faction gets the villagers key.
        /// </summary>
        public static string GetUnitFaction(string unitFaction, UiContext context)
        {
            string lblFaction = "STR_VILLAGERS";
            if (unitFaction.Equals("Horde"))
                lblFaction = "STR_HORDE";
            else if (unitFaction.Equals("Dwarves"))
                lblFaction = "STR_DWARVES";
            else if (unitFaction.Equals("Elves"))
                lblFaction = "STR_ELVES";
            else if (unitFaction.Equals("Pirates"))
                lblFaction = "STR_PIRATES";
            else if (unitFaction.Equals("Robots"))
                lblFaction = "STR_ROBUTTS";

            return context.TextManager.GetText(lblFaction);
        }

        /// <summary>
        /// Dwarves, Elves, Robots and Pirates each have their own episode; every other faction,
        /// Horde included, maps to Episode1.
        /// </summary>
        public static string GetFactionEpisodeId(string faction)
        {
            string result = "Episode1";
            if (faction.Equals("Dwarves"))
                result = "Episode2";
            else if (faction.Equals("Elves"))
                result = "Episode3";
            else if (faction.Equals("Robots"))
                result = "Episode4";
            else if (faction.Equals("Pirates"))
                result = "Episode5";

            return result;
        }

        /// <summary>
        /// Every "1" in nameConstant is replaced by the star count before the lookup. So
        /// UNIT_NAME_1 with 3 stars is looked up as UNIT_NAME_3, and a key with no "1" is looked up
        /// unchanged.
        /// </summary>
        public static string GetUnitName(string nameConstant, int stars, ITextManager textMan)
        {
            string name = nameConstant.Replace("1", stars.ToString());
            return textMan.GetText(name);
        }

        /// <summary>
        /// Picks a description key for the condition and passes value to GetText under the name
        /// "value". For the conditions that test it, value must parse as an int, because int.Parse
        /// throws on other text. A parsed 0 swaps to the alternate key.
        /// </summary>
        public static string GetMissionConditionDesc(string conditionId, string value, UiContext context)
        {
            ITextManager textMan = context.TextManager;

            string condDesc = string.Empty;
            if (conditionId.Equals("timeLimit"))
            {
                condDesc = "STR_COND_WIN_TIME";
                // timeLimit values are seconds and are rewritten as CLASSIC time: "90" becomes 1
                // minute and 30 seconds, each with its unit label.
                value = TimeUtils.GetTimeLeft(int.Parse(value), TimeUtils.TimeMode.CLASSIC);
            }
            else if (conditionId.Equals("spawnLimit"))
            {
                condDesc = "STR_COND_SPAWN_LIMIT";
            }
            else if (conditionId.Equals("meleeLimit"))
            {
                condDesc = "STR_COND_MELEE_LIMIT";
                if (int.Parse(value) == 0)
                {
                    condDesc = "STR_COND_NO_MELEE_LIMIT";
                }
            }
            else if (conditionId.Equals("rangedLimit"))
            {
                condDesc = "STR_COND_RANGED_LIMIT";
                if (int.Parse(value) == 0)
                {
                    condDesc = "STR_COND_NO_RANGED_LIMIT";
                }
            }
            else if (conditionId.Equals("maxEnergyUpgrade"))
            {
                condDesc = "STR_COND_MAX_ENERGY";
                if (int.Parse(value) == 0)
                {
                    condDesc = "STR_COND_MAX_ENERGY2";
                }
            }
            else if (conditionId.Equals("minEnergyUpgrade"))
            {
                condDesc = "STR_COND_MIN_ENERGY";
            }
            else if (conditionId.Equals("spellLimit"))
            {
                condDesc = "STR_COND_SPELL_LIMIT";
                if (int.Parse(value) == 0)
                {
                    condDesc = "STR_COND_SPELL_LIMIT2";
                }

            }
            else if (conditionId.Equals("consumableLimit"))
            {
                condDesc = "STR_COND_CONSUMABLE_LIMIT";
                if (int.Parse(value) == 0)
                {
                    condDesc = "STR_COND_CONSUMABLE_LIMIT2";
                }
            }
            else if (conditionId.Equals("killsRequired"))
            {
                condDesc = "STR_COND_KILLS_REQUIRED";
            }
            else if (conditionId.Equals("deathsLimit"))
            {
                condDesc = "STR_COND_DEATHS_LIMIT";
                if (int.Parse(value) == 0)
                {
                    condDesc = "STR_COND_DEATHS_LIMIT2";
                }
            }
            else if (conditionId.Equals("factionRequired"))
            {
                condDesc = "STR_COND_FACTION_REQUIRED";
            }
            else if (conditionId.Equals("classRequired"))
            {
                condDesc = "STR_COND_CLASS_REQUIRED";
            }
            else if (conditionId.Equals("unitIdRequired"))
            {
                condDesc = "STR_COND_UNIT_ID_REQUIRED";
            }
            else if (conditionId.Equals("winWithMaxAliveUnits"))
            {
                condDesc = "STR_COND_WIN_MAX_ALIVE";
            }
            else if (conditionId.Equals("minSpawnInterval"))
            {
                condDesc = "STR_COND_MIN_SPAWN_INTERVAL";
            }
            else if (conditionId.Equals("minUniqueUnitsUsed"))
            {
                condDesc = "STR_COND_SUMMON_MIN_UNIQUE_HEROS";
            }

            // An id not listed above leaves condDesc empty and value unchanged.
            return textMan.GetText(condDesc, "value", value);
        }

        /// <summary>
        /// Looks up the localized name of a known spell, then keeps only the text before its last
        /// space: "A B C" becomes "A B". A name without a space comes back whole, and an unknown
        /// spell id gives an empty string.
        /// </summary>
        public static string GetSpellName(string spellId, ITextManager txtMngr)
        {
            string prefabName = string.Empty;
            if (spellId.Equals("Lightning"))
            {
                prefabName = txtMngr.GetText("STR_UPGRADES_NAME_LIGHTNING");
            }
            else if (spellId.Equals("Freeze"))
            {
                prefabName = txtMngr.GetText("STR_UPGRADES_NAME_FREEZE");
            }
            else if (spellId.Equals("Slow"))
            {
                prefabName = txtMngr.GetText("STR_UPGRADES_NAME_SLOW");
            }
            else if (spellId.Equals("Healing"))
            {
                prefabName = txtMngr.GetText("STR_UPGRADES_NAME_HEALING");
            }
            else if (spellId.Equals("Hurricane"))
            {
                prefabName = txtMngr.GetText("STR_UPGRADES_NAME_HURRICANE");
            }
            else if (spellId.Equals("Battlerage"))
            {
                prefabName = txtMngr.GetText("STR_UPGRADES_NAME_BATTLERAGE");
            }
            else if (spellId.Equals("FirePillar"))
            {
                prefabName = txtMngr.GetText("STR_UPGRADES_NAME_FIREPILLAR");
            }

            int lastLetterLvl = prefabName.LastIndexOf(' ');
            if (lastLetterLvl != -1)
                prefabName = prefabName.Substring(0, prefabName.LastIndexOf(' '));

            return prefabName;
        }

        /// <summary>
        /// Groups thousands with spaces: 1234567 gives "1 234 567".
        /// </summary>
        public static string GetNumberWithSpacing(int number)
        {
            // The "0" in the pattern makes zero print as "0"; a negative number keeps its sign, so
            // -1234 gives "-1 234".
            return number.ToString("#,0", new System.Globalization.NumberFormatInfo { NumberGroupSeparator = " " });
        }

        /// <summary>
        /// Rich text that shows the text struck through.
        /// </summary>
        public static string StrikeThrough(string text)
        {
            return "<s>" + text + "</s>";
        }

        public static string GetUnitDescription(string descriptionKey)
        {
            // Looked up through Root.Instance.Text, so no UiContext is needed.
            return Root.Instance.Text.GetText(descriptionKey);
        }

        public static string GetPerkName(string nameKey)
        {
            return Root.Instance.Text.GetText(nameKey);
        }

        public static string GetMissionName(Mission mission)
        {
            // Joins the localized mission word and the mission's Order with a space.
            return Root.Instance.Text.GetText("STR_MISSION") + " " + mission.Order;
        }
    }
}
