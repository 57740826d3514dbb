/*
 * Rebuilds a card's perk list in the detail view each time Init runs. It first destroys the
 * previous rows, then instantiates one CardSkillItem per perk under its own transform, from a
 * prefab loaded once and cached. Owned perks, unlocked then equipped with no repeats, come first.
 * After them come the definition's remaining perks, ordered by star, as locked rows showing the
 * level they unlock at. A running index shared by both passes drives the row alternation, and when
 * the card has no perks at all the "skills" bookmark is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Db;
using App.Usr.Data;
using App.Vis;
using UnityEngine;

namespace App.Ui
{
    public class CardSkills : MonoBehaviour
    {
        public List<CardSkillItem> SkillsItems = new List<CardSkillItem>();

        GameObject perkRes;

        public void Init(CardInfo unitInfo, DetailController detail)
        {
            ClearSkills();

            var user = Root.Instance.Session.User;
            var data = user.Data;

            if(perkRes == null)
            {
                perkRes = Root.Instance.Res.LoadPrefab("Prefabs/Ui/Components/Menu/MainFrame/Components/CardSkillItem");
            }

            // Unlocked perks come before equipped ones; a perk in both lists gets one row.
            var ownedPerks = unitInfo.UnlockedPerks.Concat(unitInfo.EquippedPerks).Distinct().ToList();

            // Shared by both loops so the locked rows continue the even/odd pattern after the
            // owned ones; for example, 3 owned perks make the first locked row index 3.
            int index = 0;

            // Create Owned Perks First
            for (int i = 0; i < ownedPerks.Count; i++)
            {
                var perk = data.Perks[ownedPerks[i]];
                CreatePerkItem(perk, index, owned: true);
                index++;
            }

            // Then create the remaining perks (LOCKED)
            var definitionPerks = unitInfo.Definition.Perks; 

            // Sort By Star level
            definitionPerks = definitionPerks.OrderBy(x => x.Star).ToList();

            for (int i = 0; i < definitionPerks.Count; i++)
            {
                // dont create if already created
                if (ownedPerks.Contains(definitionPerks[i].Perk))
                {
                    continue;
                }

                // Converts the star requirement into the level shown in the row's unlock text,
                // depending on the card's rarity.
                var unlockAt = data.Utils.GetLevelFromStars(definitionPerks[i].Star, unitInfo.Definition.Rarity);
                var perk = data.Perks[definitionPerks[i].Perk]; 
                CreatePerkItem(perk, index, owned: false, unlockAt: unlockAt);
                index++;
            }

            // hide if no perks
            if(ownedPerks.Count == 0 && definitionPerks.Count == 0)
            {
                var bmSkill = detail.BookmarkController.Bookmarks.Find(x => x.Name.Equals("skills"));
                bmSkill.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// unlockAt stays at -1 for owned rows, where CardSkillItem does not read it.
        /// </summary>
        void CreatePerkItem(PerkDefinition perk, int index, bool owned, int unlockAt = -1)
        {
            var go = Instantiate(perkRes);
            go.transform.SetParent(transform);
            go.transform.localScale = Vector3.one;
           
            var perkItem = go.GetComponent<CardSkillItem>();
            perkItem.Init(perk, index, owned, unlockAt);
            SkillsItems.Add(perkItem);
        }
           
  
        void ClearSkills()
        {
            for (int i = 0; i < SkillsItems.Count; i++)
            {
                Destroy(SkillsItems[i].gameObject);
            }
            SkillsItems.Clear();
        }
    }
}
