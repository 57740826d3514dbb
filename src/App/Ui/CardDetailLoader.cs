/*
 * Fills a card detail screen from a CardInfo: name and description text, a stat table keyed by
 * names such as "hp" and "attack", upgrade deltas, the upgrade button state and the skills tab.
 * Spell cards (UnitType "Spell") show spell power in place of attack, plus extra spell stats
 * scaled from the spell definition looked up by Speciality. Other units show only their definition
 * cooldown. Upgrade deltas are next-level values minus current ones, and are computed only when
 * enough copies are owned. Skills.Init runs last, after the rest of the view is populated.
 */
using App.Db;
using App.Usr.Data;
using Lib.Res;
using UnityEngine.UI;

namespace App.Ui {
  public static class CardDetailLoader {
    public static void Load(DetailController detail, App.Usr.Data.CardInfo unitInfo) {
      DBUtils utils = Root.Instance.Session.Data.Utils;
      ITextManager texts = Root.Instance.Text;

      detail.View.DescriptionTxt.text = texts.GetText(unitInfo.Definition.Description);

      // One localized name, built from the definition name and star count, feeds both name labels.
      string unitName = TextUtils.GetUnitName(unitInfo.Definition.Name, unitInfo.Stars, texts);
      detail.View.NameTxt.text = unitName;
      detail.View.Name2Txt.text = unitName;

      SpellDefinition spellDef = null;
      int attack = unitInfo.Attack;

      // spellDef stays null for non-spells and is used again only in the spell branch of the
      // upgrade block, so both branches must stay keyed on the same "Spell" check.
      if (unitInfo.Definition.UnitType.Equals("Spell")) {
        spellDef = Root.Instance.Session.Data.Spells[unitInfo.Definition.Speciality];
        // For spells, this value fills both the "heal" row and the later "attack" row and its
        // upgrade delta.
        attack = unitInfo.SpellPower;

        // Spell Stats
        detail.DetailInfo.SetValue("heal", attack);
        detail.DetailInfo.SetValue("aoe", unitInfo.AreaOfEffect);
        detail.DetailInfo.SetValue("duration", unitInfo.Duration);
        detail.DetailInfo.SetValue("cooldown", unitInfo.SpellCooldown);
      }
      else {
        // Unit Stats
        detail.DetailInfo.SetValue("cooldown", unitInfo.Definition.Cooldown);
      }

      detail.DetailInfo.SetValue("rarity", TextUtils.GetUnitRarity(unitInfo.Definition.Rarity, Root.Instance.Text));
      detail.DetailInfo.SetValue("faction", TextUtils.GetUnitFaction(unitInfo.Definition.Faction, Root.Instance.Text));
      detail.DetailInfo.SetValue("hp", unitInfo.Health);
      detail.DetailInfo.SetValue("attack", attack);
      detail.DetailInfo.SetValue("moveSpeed", texts.GetText(utils.GetUnitSpeedText("Movement", unitInfo.Speed)));
      detail.DetailInfo.SetValue("className", UiHelper.GetUnitClassName(unitInfo.Definition.UnitType));
      detail.DetailInfo.SetValue("attackSpeed", texts.GetText(utils.GetUnitSpeedText("Attack", unitInfo.GetAttackSpeed)));
      detail.DetailInfo.classImg.sprite = UiHelper.GetUnitClassIcon(Root.Instance.UiManager.Resources.GetList("unit_classes"), unitInfo.Definition.UnitType);

      detail.View.UpgradeBtn.Init();
      detail.View.LevelUpCostTxt.text = unitInfo.NextLevelUpCost.ToString();
      // Upgrade previews appear only when owned copies reach CopiesRequired: Count 10 with
      // CopiesRequired 10 qualifies, while Count 9 does not.
      if (unitInfo.Count >= unitInfo.CopiesRequired) {
        // Health and attack are scaled to Level + 1; for spells, nextLevelAttack is then replaced
        // by the skill-attack scaling.
        int nextLevelHealth = utils.ScaleHealth(unitInfo.Definition, unitInfo.Level + 1, null);
        int nextLevelAttack = utils.ScaleAttack(unitInfo.Definition, unitInfo.Level + 1, null);

        float nextLevelAreaOfEffect = 0;
        float nextLevelCooldown = 0;
        float nextLevelDuration = 0;

        if (unitInfo.Definition.UnitType.Equals("Spell")) {
          nextLevelAttack = utils.ScaleSkillAttack(unitInfo.Definition, unitInfo.Level + 1);
          nextLevelAreaOfEffect = utils.ScaleSpellAoE(spellDef, unitInfo.Level + 1);
          nextLevelCooldown = utils.ScaleSpellCooldown(spellDef, unitInfo.Level + 1);
          nextLevelDuration = utils.ScaleSpellTime(spellDef, unitInfo.Level + 1);
          detail.DetailInfo.SetUpgrade("aoe", nextLevelAreaOfEffect - unitInfo.AreaOfEffect);
          detail.DetailInfo.SetUpgrade("duration", nextLevelDuration - unitInfo.Duration);
          // Spells get the same delta on "heal" and "attack": SpellPower 40 with a next-level
          // value of 46 shows +6 on both rows.
          detail.DetailInfo.SetUpgrade("heal", nextLevelAttack - attack);
          detail.DetailInfo.SetUpgrade("cooldown", nextLevelCooldown - unitInfo.SpellCooldown);
        }
        else {
          // Non-spells show no cooldown change; their aoe, duration and heal deltas are not set in
          // this branch.
          detail.DetailInfo.SetUpgrade("cooldown", 0);
        }

        detail.DetailInfo.SetUpgrade("attack", nextLevelAttack - attack);
        detail.DetailInfo.SetUpgrade("hp", nextLevelHealth - unitInfo.Health);
        detail.View.SetUpgradeButtonActive(true);
      }
      else {
        // With too few copies, all six delta rows are zeroed and the upgrade button is disabled.
        detail.DetailInfo.SetUpgrade("attack", 0);
        detail.DetailInfo.SetUpgrade("cooldown", 0);
        detail.DetailInfo.SetUpgrade("aoe", 0);
        detail.DetailInfo.SetUpgrade("duration", 0);
        detail.DetailInfo.SetUpgrade("heal", 0);
        detail.DetailInfo.SetUpgrade("hp", 0);
        detail.View.SetUpgradeButtonActive(false);
      }

      // The maxed check switches between the upgrade button's two child contents, independently of
      // the copies check above.
      bool maxedOut = unitInfo.Level >= unitInfo.MaxLevel;
      detail.View.UpgradeBtn.transform.FindChild("MaxedContent").gameObject.SetActive(maxedOut);
      detail.View.UpgradeBtn.transform.FindChild("UpgradeContent").gameObject.SetActive(!maxedOut);
      // The bookmark named "skills" is hidden for spell cards and shown for every other unit type.
      detail.BookmarkController.Bookmarks.Find(x => x.Name == "skills").gameObject.SetActive(unitInfo.Definition.UnitType != "Spell");
      detail.Skills.Init(unitInfo, detail);
    }
  }
}
