/*
 * Fills a unit's stats panel from its definition, its card data and the StatsUtils lookups. Init
 * hides every child row, computes the values, writes them into the rows, activates the rows that
 * suit the unit, and then stripes the visible rows. When an upgrade is available, numeric rows
 * also get the change to the next level as a second value. StatsUtils sends each figure either to
 * the session's DBUtils or to the unit definition, depending on whether the unit is a spell. It
 * relies on Root.Instance and its session being set up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lib.Res;
using App.Db;
using App.Usr.Data;
using UnityEngine;

namespace App.Ui {

    public class StatsController : MonoBehaviour {

        public StatItemView ClassItem;
        public StatItemView FactionItem;
        public StatItemView HpItem;
        public StatItemView AttackItem;
        public StatItemView AttackSpeedItem;
        public StatItemView MovementSpeedItem;
        public StatItemView CooldownItem;
        public StatItemView AoeItem;
        public StatItemView HealItem;
        public StatItemView DurationItem;
        public StatItemView XpItem;
        
        /// <summary>
        /// Set by SetStatsForUnit and read by FilterStatViews, so it must be computed before the
        /// rows are filtered.
        /// </summary>
        int xpGained = 0;

        public void Init(UnitDefinition unitDef, CardInfo cardInfo, bool canDoUpgrade) {
            HideAllLines();
            SetStatsForUnit(unitDef, cardInfo, canDoUpgrade);
            ColorLines();
        }

        /// <summary>
        /// Coroutine that plays the change effect on each changed row, 0.15 s apart.
        /// GetComponentsInChildren skips inactive objects by default, so hidden rows are never
        /// animated.
        /// </summary>
        public IEnumerator PlayStatsChangedAnim() {
            // since we call init dynamically we want to play animation every time with delay
            var statItemsViews = GetComponentsInChildren<StatItemView>().ToList();
            foreach (var x in statItemsViews.Where(x => x.HasValueChanged)) {
                x.PlayNewValueEffect();
                yield return new WaitForSeconds(0.15f);
            }
        }
        

        void SetStatsForUnit(UnitDefinition unitDef, CardInfo cardInfo, bool isUpgradeAvailable) {
            // Without card data the stats use level 1 and no perks, and no XP reward is shown.
            var level = cardInfo != null ? cardInfo.Level : 1;
            var faction = StatsUtils.GetFaction(unitDef);
            var className = StatsUtils.GetClassName(unitDef);
            var classIcon = StatsUtils.GetClassSprite(unitDef);
            var attack = StatsUtils.GetAttack(unitDef, level, cardInfo != null ? cardInfo.EquippedPerks : null);
            var hp = StatsUtils.GetHp(unitDef, level, cardInfo != null ? cardInfo.EquippedPerks : null);
            var healingAttack = StatsUtils.GetSpellHeal(unitDef, level, cardInfo != null ? cardInfo.EquippedPerks : null);
            var movementSpeed = StatsUtils.GetTextualMovementSpeed(unitDef, level);
            var atkSpeedStr =  StatsUtils.GetTextualAttackSpeed(unitDef, level);
            var cooldown = StatsUtils.GetCooldown(unitDef, level);
            var aoe = StatsUtils.GetAoe(unitDef, level);
            var duration = StatsUtils.GetSpellDuration(unitDef, level);
            
            var secondsStr = Root.Instance.Text.GetText("STR_SECOND_S");

            var attView = new List<string>() {attack.ToString()};  
            var hpView = new List<string>() {hp.ToString()};  
            var aoeView = new List<string>() {FormatFloat(aoe)}; 
            var cdView = new List<string>() {FormatFloat(cooldown) + secondsStr}; 
            var durationView = new List<string>() {FormatFloat(duration) + secondsStr};
            var healView = new List<string>() {FormatFloat(healingAttack)};

            // XP stays 0 at max level, which keeps the XP row hidden.
            xpGained = 0;
            if (cardInfo != null) {
                if (level < cardInfo.MaxLevel) {
                    xpGained = StatsUtils.GetXpReward(unitDef, level);
                }
            }

            // The second value is the difference to the next level. For example, attack 100 at
            // level 3 and 112 at level 4 gives the values "100" and "12". For non-spells, AoE,
            // duration and heal are -1 at both levels, so their differences are 0, but those rows
            // are not shown for them.
            if (isUpgradeAvailable) {
                var nextAttack = StatsUtils.GetAttack(unitDef, level + 1, cardInfo != null ? cardInfo.EquippedPerks : null);
                var nextHp = StatsUtils.GetHp(unitDef, level + 1, cardInfo != null ? cardInfo.EquippedPerks : null);
                var nextHealAttack = StatsUtils.GetSpellHeal(unitDef, level + 1, cardInfo != null ? cardInfo.EquippedPerks : null);
                var nextAoe = StatsUtils.GetAoe(unitDef, level + 1);
                var nextCooldown = StatsUtils.GetCooldown(unitDef, level + 1);
                var nextDuration = StatsUtils.GetSpellDuration(unitDef, level + 1);
                
                attView.Add((nextAttack - attack).ToString());
                hpView.Add((nextHp - hp).ToString());
                aoeView.Add(FormatFloat(nextAoe - aoe));
                cdView.Add(FormatFloat(nextCooldown - cooldown));
                durationView.Add(FormatFloat(nextDuration - duration));
                healView.Add(FormatFloat(nextHealAttack - healingAttack));
            }
            
            ClassItem.SetValues(className);
            ClassItem.SetRightIcon(classIcon);
            FactionItem.SetValues(faction);
            AttackSpeedItem.SetValues(atkSpeedStr);
            MovementSpeedItem.SetValues(movementSpeed);
            AttackItem.SetValues(attView.ToArray());
            HpItem.SetValues(hpView.ToArray());
            AoeItem.SetValues(aoeView.ToArray());
            HealItem.SetValues(healView.ToArray());
            DurationItem.SetValues(durationView.ToArray());
            CooldownItem.SetValues(cdView.ToArray());
            if (xpGained > 0) {
                XpItem.SetValues(xpGained.ToString());
            }

            // view configuration
            var views = FilterStatViews(unitDef);
            // Rows are only activated here, so their order on screen is their order in the
            // hierarchy, not the order in the filtered list.
            views.ForEach(x => x.SetActive(true));

        }

        /// <summary>
        /// Faction and class always show. Spells get rows chosen by PrototypeId, and a spell not
        /// listed here shows only faction, class and XP. Non-spells get the combat rows.
        /// </summary>
        List<StatItemView> FilterStatViews(UnitDefinition unitDef) {
            var views = new List<StatItemView>();
            views.Add(FactionItem);
            views.Add(ClassItem);

            if (unitDef.UnitType.Equals("Spell")) {
                if (unitDef.PrototypeId.Equals("Lightning1") || unitDef.PrototypeId.Equals("FirePillar1")) {
                    views.Add(AttackItem);
                    views.Add(AoeItem);
                    views.Add(CooldownItem);
                } else if (unitDef.PrototypeId.Equals("Healing1")) {
                    views.Add(HealItem);
                    views.Add(AoeItem);
                    views.Add(CooldownItem);
                } else if (unitDef.PrototypeId.Equals("Battlerage1") || unitDef.PrototypeId.Equals("Slow1")) {
                    views.Add(DurationItem);
                    views.Add(AoeItem);
                    views.Add(CooldownItem);
                } else  if (unitDef.PrototypeId.Equals("Freeze1")) {
                    views.Add(DurationItem);
                    views.Add(CooldownItem);
                    views.Add(AoeItem);
                } else if (unitDef.PrototypeId.Equals("Hurricane1")) {
                    views.Add(CooldownItem);
                    views.Add(AoeItem);
                }
            } else {
                views.Add(AttackItem);
                views.Add(HpItem);
                views.Add(MovementSpeedItem);
                views.Add(AttackSpeedItem);
                views.Add(CooldownItem);
            }

            if (xpGained > 0) {
                views.Add(XpItem);
            }
                

            return views;
        }

        /// <summary>
        /// The stripe index advances only on rows that report active, so the active rows alternate
        /// starting with a background. Inactive rows are still set but do not shift the pattern.
        /// Every direct child must carry a StatItemView.
        /// </summary>
        void ColorLines() {
            var index = 0;
            for (int i = 0; i < transform.childCount; i++) {
                var stat = transform.GetChild(i).GetComponent<StatItemView>();
                stat.ShowBackground(index % 2 == 0);
                if (stat.IsActive()) {
                    index++;
                }
            }
        }

        /// <summary>
        /// Hides every direct child, not only the named rows, so rows from a previous Init do not
        /// remain visible.
        /// </summary>
        void HideAllLines() {
            for (int i = 0; i < transform.childCount; i++) {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// At most one decimal, with the separator set by the current culture: 3.0 gives "3" and
        /// 2.46 gives "2.5".
        /// </summary>
        static string FormatFloat(float value) {
            return String.Format("{0:0.#}", value);
        }

    }

    /// <summary>
    /// Stat lookups shared by the stats panel. Each lookup reads either the unit definition or the
    /// session's DBUtils and text manager.
    /// </summary>
    public static class StatsUtils {

        public static Sprite GetClassSprite(UnitDefinition unitDef) {
            return UiHelper.GetUnitClassIcon(Root.Instance.UiManager.Resources.GetList("unit_classes"), unitDef.UnitType);
        }

        public static string GetFaction(UnitDefinition unitDef) {
            return TextUtils.GetUnitFaction(unitDef.Faction, Root.Instance.UiManager.Context);
        }

        public static string GetClassName(UnitDefinition unitDef) {
            return UiHelper.GetUnitClassName(unitDef.UnitType);
        }

        /// <summary>
        /// For spells the level-scaled skill attack is used, and perks are ignored.
        /// </summary>
        public static int GetAttack(UnitDefinition unitDef, int level, List<string> perks = null) {
            return IsSpell(unitDef) ? DbUtils().ScaleSkillAttack(unitDef, level) : DbUtils().ScaleAttack(unitDef, level, perks);
        }

        /// <summary>
        /// Level is not used; the speed comes straight from the definition.
        /// </summary>
        public static float GetMovementSpeed(UnitDefinition unitDef, int level) {
            return unitDef.MovementSpeed;
        }

        public static string GetTextualMovementSpeed(UnitDefinition unitDef, int level) {
            // The speed value is mapped to a text key by DBUtils, and the key is then localized.
            return TextManager().GetText(DbUtils().GetUnitSpeedText("Movement", GetMovementSpeed(unitDef, level)));
        }

        /// <summary>
        /// Level is not used; the result is the sum of the attack cooldown and the attack speed.
        /// </summary>
        public static float GetAttackSpeed(UnitDefinition unitDef, int level) {
            return unitDef.AttackCooldown + unitDef.AttackSpeed;
        }

        public static string GetTextualAttackSpeed(UnitDefinition unitDef, int level) {
            return TextManager().GetText(DbUtils().GetUnitSpeedText("Attack", GetAttackSpeed(unitDef, level)));
        }

        public static float GetCooldown(UnitDefinition unitDef, int level) {
            return IsSpell(unitDef) ? DbUtils().GetSpellCooldown(unitDef, level): unitDef.Cooldown;
        }

        /// <summary>
        /// -1 marks a unit without the stat. Non-spells always get -1 here and from
        /// GetSpellDuration and GetSpellHeal.
        /// </summary>
        public static float GetAoe(UnitDefinition unitDef, int level) {
            return IsSpell(unitDef) ? DbUtils().GetSpellAreaOfEffect(unitDef, level) : -1;
        }

        public static float GetSpellDuration(UnitDefinition unitDef, int level) {
            return IsSpell(unitDef) ? DbUtils().GetSpellDuration(unitDef, level) : -1;
        }

        /// <summary>
        /// For spells, the heal amount is the scaled skill attack value.
        /// </summary>
        public static float GetSpellHeal(UnitDefinition unitDef, int level, List<string> perks = null) {
            return IsSpell(unitDef) ? GetAttack(unitDef, level, perks) : -1;
        }

        public static int GetHp(UnitDefinition unitDef, int level, List<string> perks = null) {
            return DbUtils().ScaleHealth(unitDef, level, perks);
        }
        
        public static int GetXpReward(UnitDefinition unitDef, int fromLevel) {
            return DbUtils().GetLevelUpXpGain(fromLevel, unitDef.Rarity);
        }

        public static bool IsSpell(UnitDefinition unitDef) {
            return unitDef.UnitType.Equals("Spell");
        }

        public static DBUtils DbUtils() {
            return Root.Instance.Session.Data.Utils;
        }

        public static ITextManager TextManager() {
            return Root.Instance.Text;
        }


    }



}
