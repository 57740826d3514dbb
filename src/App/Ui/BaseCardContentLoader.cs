/*
 * Builds menu card objects and fills their views from unit data. Callers load a prefab once with
 * LoadCardPrefab or LoadArenaCardPrefab. The GetInitialized methods then instantiate one card per
 * unit through CreateCard and pass each to a FillCard overload. FillCard writes text, rarity and
 * counter values and starts an asynchronous portrait load. Cards built from card data continue
 * into FillCardDetail, which fills the detail panel and the upgrade state. Most data is read from
 * the shared Root.Instance session, so the session and its user must be loaded before any of these
 * methods run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Lib.Res;
using App.Net.Api;
using App.Db;
using App.Usr.Data;
using App.Usr;
namespace App.Ui
{
   public class BaseCardContentLoader
   {
      public static GameObject LoadCardPrefab()
      {
         return Root.Instance.Res.LoadPrefab("Prefabs/Ui/Components/Menu/MainFrame/Components/Card");
      }

      public static GameObject LoadArenaCardPrefab()
      {
         return Root.Instance.Res.LoadPrefab("Prefabs/Ui/Components/Menu/MainFrame/Components/ArenaCard");
      }

      /// <summary>
      /// Instantiates the arena prefab and returns its ArenaCardController; unlike CreateCard, it
      /// does not call Init on the result.
      /// </summary>
      public static ArenaCardController CreateArenaCard(GameObject prefab)
      {
         return Root.Instance.Res.Instantiate(prefab, false).GetComponent<ArenaCardController>();
      }

      /// <summary>
      /// Builds one card per enemy unit, in list order. Enemy cards show no counter bar and no
      /// upgrade button, and their card info comes from the enemy's unit id, level and extra perks.
      /// </summary>
      public List<CardController> GetInitializedEnemyCards(GameObject cardPrefab, List<EnemyDefinition.EnemyUnit> enemies)
      {
         List<CardController> list = new List<CardController>();
         foreach (EnemyDefinition.EnemyUnit enemy in enemies)
         {
            CardController cardController = CreateCard(cardPrefab);
            cardController.CardCounterBar.Hide();
            cardController.Detail.View.UpgradeBtn.gameObject.SetActive(false);
            FillCard(CreateUnitInfo(enemy.UnitId, enemy), cardController);
            list.Add(cardController);
         }
         return list;
      }

      /// <summary>
      /// Builds card info for a unit at an explicit level; no count or perks are set here.
      /// </summary>
      public static CardInfo CreateUnitInfo(UnitDefinition unitDef, int level)
      {
         CardInfo cardInfo = new CardInfo();
         cardInfo.DefinitionId = unitDef.PrototypeId;
         cardInfo.Id = unitDef.Id;
         cardInfo.Level = level;
         cardInfo.SetUnitDefinition(Root.Instance.Session.User.Data);
         return cardInfo;
      }

      /// <summary>
      /// Looks the definition up in Session.Data.Units by unitId and takes the level and perks from
      /// the enemy entry.
      /// </summary>
      public static CardInfo CreateUnitInfo(string unitId, EnemyDefinition.EnemyUnit enemyUnit)
      {
         UnitDefinition unitDefinition = Root.Instance.Session.Data.Units[unitId];
         CardInfo cardInfo = new CardInfo();
         cardInfo.DefinitionId = unitDefinition.PrototypeId;
         cardInfo.SetUnitDefinition(Root.Instance.Session.User.Data);
         cardInfo.Id = unitDefinition.Id;
         cardInfo.Level = enemyUnit.Level;
         // The perk list is copied, so later edits to the card's perks leave the enemy entry
         // unchanged; a null ExtraPerks makes this list constructor throw.
         cardInfo.EquippedPerks = new List<string>(enemyUnit.ExtraPerks);
         return cardInfo;
      }

      /// <summary>
      /// Builds inventory cards for units that are in the game, whose key does not start with
      /// "MB_", and that are not in any party. Owned units come first in the result, built from the
      /// user's card data. Unowned units follow, built from the definition alone and shown locked.
      /// </summary>
      public List<CardController> GetInitializedInventoryCards(GameObject cardPrefab, int team)
      {
         List<CardController> cachedInventoryCards = new List<CardController>();
         User user = Root.instance.Session.User;
         List<CardInfo> ownedCards = new List<CardInfo>();
         List<UnitDefinition> unownedUnits = new List<UnitDefinition>();
         foreach (KeyValuePair<string, UnitDefinition> unit in user.Data.Units)
         {
            if (!(unit.Key.StartsWith("MB_")) && unit.Value.InTheGame)
            {
               bool inParty = user.Teams.IsCardInParty(unit.Key);
               bool owned = user.Cards.ContainsKey(unit.Key);
               // A unit already placed in a party is left out entirely, whether it is owned or
               // not.
               if (!inParty)
               {
                  if (!owned)
                  {
                     unownedUnits.Add(unit.Value);
                  }
                  else
                  {
                     ownedCards.Add(user.Cards[unit.Key]);
                  }
               }
            }
         }
         foreach (CardInfo card in ownedCards)
         {
            CardController cardController = CreateCard(cardPrefab);
            // Owned is set before filling because its setter shows or hides the counter bar.
            cardController.Owned = true;
            FillCard(card, cardController);
            cachedInventoryCards.Add(cardController);
         }
         foreach (UnitDefinition unitDef in unownedUnits)
         {
            CardController cardController = CreateCard(cardPrefab);
            cardController.Owned = false;
            FillCard(unitDef, cardController);
            cachedInventoryCards.Add(cardController);
         }
         return cachedInventoryCards;
      }

      /// <summary>
      /// Returns the slots of every team in one flat list, team after team. A null is kept for each
      /// empty slot, so index positions match slot positions. For example, with 2 teams of 5 slots
      /// the list has 10 entries, and entry 7 is slot 2 of the second team.
      /// </summary>
      public List<CardController> GetInitializedPlayerTeamCards(GameObject cardPrefab)
      {
         List<CardController> list = new List<CardController>();
         User user = Root.instance.Session.User;
         int teamCount = user.TeamCount;
         for (int i = 0; i < teamCount; i++)
         {
            List<CardInfo> team = Root.Instance.Session.User.GetTeam(i);
            for (int j = 0; j < team.Count; j++)
            {
               if (team[j] != null)
               {
                  CardController cardController = CreateCard(cardPrefab);
                  cardController.Owned = true;
                  FillCard(team[j], cardController);
                  list.Add(cardController);
               }
               else
               {
                  list.Add(null);
               }
            }
         }

         return list;
      }

      /// <summary>
      /// Only the arena image is set; the sprite comes from UiHelper, looked up by arena id.
      /// </summary>
      public static void FillArenaCard(string arenaId, ArenaCardController card)
      {
         card.View.ArenaImg.sprite = UiHelper.GetArenaCardIcon(arenaId);
      }

      /// <summary>
      /// Fills a card from a unit definition alone. There is no card data, so the portrait uses star
      /// level 1; the card is shown locked unless locked is false.
      /// </summary>
      public static void FillCard(UnitDefinition unitDef, CardController card, bool locked = true)
      {
         // SetId must run before SetRarity, because SetRarity reads the cached Definition. Passing
         // null as the card info leaves Info null, so the detail view later falls back to the
         // definition's star-1 portrait animation.
         card.gameObject.name = unitDef.Id;
         ITextManager text = Root.Instance.Text;
         card.SetId(unitDef.Id, null);
         // The level counter and its parent object are hidden, since a bare definition has no
         // level to show.
         card.View.CardCounter.enabled = false;
         card.View.CardCounter.transform.parent.gameObject.SetActive(false);
         card.SetRarity(unitDef.Rarity);
         // Setting ClickAction to null also drops the close handler that CardController.Init added
         // with +=.
         card.Detail.ClickAction = null;

         // The portrait name doubles as a cache key. With PrototypeId P the key is "Portrait_P_1",
         // and the load is skipped when the image object already carries that name.
         var portraitName = "Portrait_" + unitDef.PrototypeId + "_" + 1;

         if (!card.View.UnitPortraitImg.name.Equals(portraitName))
            Root.Instance.StartCoroutine(Root.Instance.AsyncFactory.Ui.GetCardPortrait(unitDef.PrototypeId, 1, sprite =>
            {
               // The name is written only once the sprite arrives, so a load that never calls back
               // leaves the key unset and the next fill tries again.
               card.View.UnitPortraitImg.name = portraitName;
               card.View.UnitPortraitImg.sprite = sprite;
            }, card.View.UnitPortraitImg));

         card.View.SetLocked(locked);
      }

      /// <summary>
      /// Fills a card from the user's card data: level counter, copy progress, description, energy
      /// cost, name, star-based portrait, detail panel and rarity. The card is also unlocked.
      /// </summary>
      public static void FillCard(CardInfo unitInfo, CardController card)
      {
         card.gameObject.name = unitInfo.Id;
         ITextManager text = Root.Instance.Text;
         card.SetId(unitInfo.Id, unitInfo);
         card.View.CardCounter.text = Root.Instance.Text.GetText("STR_LEVEL") + " " + unitInfo.Level;

         // The bar shows Count copies against CopiesRequired, the number needed for the next
         // level.
         card.CardCounterBar.SetValues(unitInfo.Count, unitInfo.CopiesRequired);

         card.Detail.View.DescriptionTxt.text = text.GetText(unitInfo.Definition.Description);
         card.View.EnergyTxt.text = unitInfo.Cost.ToString();

         // Both name fields get the same star-aware name from TextUtils.
         var name = TextUtils.GetUnitName(unitInfo.Definition.Name, unitInfo.Stars, text);
         card.Detail.View.NameTxt.text = name;
         card.Detail.View.Name2Txt.text = name;

         card.View.SetLocked(false);

         // Same cache-key scheme as the definition overload, but keyed on stars, so a star change
         // forces a reload: 2 stars gives "Portrait_P_2", 3 stars gives "Portrait_P_3".
         var portraitName = "Portrait_" + unitInfo.Definition.PrototypeId + "_" + unitInfo.Stars;

         if (!card.View.UnitPortraitImg.name.Equals(portraitName))
            Root.Instance.StartCoroutine(Root.Instance.AsyncFactory.Ui.GetCardPortrait(
              unitInfo.Definition.PrototypeId,
              unitInfo.Stars,
              (sprite) =>
              {
                card.View.UnitPortraitImg.name = portraitName;
                card.View.UnitPortraitImg.sprite = sprite;
              }, 
              card.View.UnitPortraitImg));

         FillCardDetail(unitInfo, card);
         card.SetRarity(unitInfo.Definition.Rarity);
         card.View.EnergyGo.gameObject.SetActive(true);
      }

      /// <summary>
      /// Fills a resource card (coin, gem, xp): the item icon as portrait and the amount as counter,
      /// with no energy or counter bar.
      /// </summary>
      public static void FillCard(CardController card, string resourceName, int count)
      {
         card.gameObject.name = resourceName;
         card.View.CardCounter.text = count.ToString();
         card.View.SetLocked(false);
         card.View.EnergyGo.SetActive(false);
         // No SetId or SetRarity call is made here, so Definition and Info keep whatever an
         // earlier fill left on this card.
         card.ShowCardCounter(false);
         Root.Instance.AsyncFactory.Ui.GetItemIcon(resourceName, sprite => card.View.UnitPortraitImg.sprite = sprite, card.View.UnitPortraitImg);
      }

      /// <summary>
      /// Fills the detail panel's stats and the upgrade button state from card data. The gain
      /// previews and an enabled upgrade button appear only once Count has reached CopiesRequired.
      /// At max level the upgrade content is swapped for the maxed content, and the counter bar is
      /// set to full.
      /// </summary>
      public static void FillCardDetail(CardInfo unitInfo, CardController card)
      {
         // Spells show spell power in the attack field instead of attack.
         int attack = unitInfo.Attack;
         if (unitInfo.Definition.UnitType.Equals("Spell"))
         {
            attack = unitInfo.SpellPower;
         }

         card.Detail.DetailInfo.SetValue("rarity", TextUtils.GetUnitRarity(unitInfo.Definition.Rarity, Root.Instance.UiManager.Context));
         card.Detail.DetailInfo.SetValue("faction", TextUtils.GetUnitFaction(unitInfo.Definition.Faction, Root.Instance.UiManager.Context));
         card.Detail.DetailInfo.SetValue("hp", unitInfo.Health.ToString());
         card.Detail.DetailInfo.SetValue("attack", attack.ToString());
         card.Detail.DetailInfo.SetValue("cooldown", unitInfo.Definition.Cooldown + Root.Instance.Text.GetText("STR_SECOND_S"));
         // Speed is scaled by 10 and truncated toward zero, so 1.25 displays as 12.
         card.Detail.DetailInfo.SetValue("moveSpeed", ((int)(unitInfo.Speed * 10f)).ToString());
         card.Detail.DetailInfo.SetValue("className", UiHelper.GetUnitClassName(unitInfo.Definition.UnitType));
         float unitAttackSpeed = UiHelper.GetUnitAttackSpeed(unitInfo);
         card.Detail.DetailInfo.SetValue("attackSpeed", unitAttackSpeed.ToString());
         card.Detail.DetailInfo.classImg.sprite = UiHelper.GetUnitClassIcon(Root.Instance.UiManager.Resources.GetList("unit_classes"), unitInfo.Definition.UnitType);
         card.Detail.View.UpgradeBtn.Init();
         card.Detail.View.UpgradeButtonTxt.text = unitInfo.NextLevelUpCost.ToString();
         // Example: Count 10 with CopiesRequired 10 takes this branch; if attack is 50 and the
         // next-level value is 55, the panel shows "+5". Count 9 takes the else branch and hides
         // both previews.
         if (unitInfo.Count >= unitInfo.CopiesRequired)
         {
            int nextHp = Root.Instance.Session.Data.Utils.ScaleHealth(unitInfo.Definition, unitInfo.Level + 1);
            int nextAttack = Root.Instance.Session.Data.Utils.ScaleAttack(unitInfo.Definition, unitInfo.Level + 1);
            if (unitInfo.Definition.UnitType.Equals("Spell"))
            {
               nextAttack = Root.Instance.Session.Data.Utils.ScaleSkillAttack(unitInfo.Definition, unitInfo.Level + 1);
            }

            card.Detail.DetailInfo.SetUpgrade("attack", (nextAttack - attack).ToString());
            // CardDetailInfo.SetUpgrade hides any difference that is not a positive integer, so a
            // zero or negative gain shows nothing.
            card.Detail.DetailInfo.SetUpgrade("hp", (nextHp - unitInfo.Health).ToString());
            card.Detail.View.UpgradeBtn.Enabled = true;
            card.Detail.View.UpgradeBtn.SetGrayscale(0f);
            card.CardCounterBar.PlayForUpgradeAnims();
         }
         else
         {
            // Passing null hides both previews.
            card.Detail.DetailInfo.SetUpgrade("attack", null);
            card.Detail.DetailInfo.SetUpgrade("hp", null);
            card.Detail.View.UpgradeBtn.Enabled = false;
            card.Detail.View.UpgradeBtn.SetGrayscale(1f);
            card.View.UpgradeBtnImage.material = card.View.GrayScaleMat;
            card.CardCounterBar.PlayForUpgradeAnims(animate: false);
         }

         var isMaxLevel = unitInfo.Level >= unitInfo.MaxLevel;
         // Both "MaxedContent" and "UpgradeContent" must exist under the upgrade button, because
         // FindChild returns null for a missing child and the result is used directly.
         card.Detail.View.UpgradeBtn.transform.FindChild("MaxedContent").gameObject.SetActive(isMaxLevel);
         card.Detail.View.UpgradeBtn.transform.FindChild("UpgradeContent").gameObject.SetActive(!isMaxLevel);

         if (isMaxLevel)
            card.CardCounterBar.SetToMax();

         // For spells, a bookmark named "skills" must exist, because the Find result is used
         // directly; that page is hidden rather than filled.
         if (unitInfo.Definition.UnitType == "Spell")
         {
            card.Detail.BookmarkController.Bookmarks
               .Find(x => x.Name == "skills")
               .gameObject.SetActive(false);
         }
         else
         {
            card.Detail.Skills.Init(unitInfo, card.Detail);
         }
      }

      /// <summary>
      /// Instantiates the prefab and calls Init, which registers the card's listeners. Call it once
      /// per instance, since Init adds its handlers again on every call.
      /// </summary>
      public static CardController CreateCard(GameObject cardPrefab)
      {
         CardController cardController = null;
         if (cardController == null)
         {
            cardController = Root.Instance.Res.Instantiate(cardPrefab, false).GetComponent<CardController>();
         }

         cardController.Init();
         return cardController;
      }
   }
}
