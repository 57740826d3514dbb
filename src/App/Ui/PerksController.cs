/*
 * Builds and manages a card's perk row. Init takes one of two paths. With no card, every perk of
 * the definition is shown locked. With a card, unlocked perks come first and locked ones follow.
 * SetPerkItems then compares the new items with the previous ones to record newly unlocked perk
 * ids, destroys the old items and reparents the new ones into the container. PlayNewPerksAnim
 * later plays the add effect for the recorded ids. Pressing an item opens one shared description
 * popup and releasing it closes the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.Db;
using App.Usr.Data;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class PerksController : MonoBehaviour
    {
        [SerializeField]
        private Transform perkContainer;
        [SerializeField]
        private GameObject perkDescriptionPrefab;
        [SerializeField]
        private ScrollRect scrollView;

        private CardInfoFactory factory;
        private List<string> newPerkIds;
        private List<PerkItemController> perkItems;

        private PerkDescription perkDescription;

        private void Awake()
        {
            // Both lists live across Init calls, so SetPerkItems can compare the old items with
            // the new ones.
            perkItems = new List<PerkItemController>();
            newPerkIds = new List<string>();
        }

        public void Init(UnitDefinition unitDef, CardInfo cardInfo, CardInfoFactory factory)
        {
            this.factory = factory;
            var perks = cardInfo != null ? GetInitializedPerks(cardInfo) : GetInitializedPerks(unitDef);
            SetPerkItems(perks, unitDef);
        }

        public List<PerkItemController> GetInitializedPerks(UnitDefinition unitDef)
        {
            // A null unlocked set makes every perk of the definition count as locked.
            var lockedPerks = CardInfoUtils.GetLockedPerks(unitDef, null);
            var perkItems = new List<PerkItemController>(lockedPerks.Count());

            lockedPerks.ForEach(delegate(UnitPerk x)
            {
                var perkController = factory.CreatePerkItem(x.Perk);
                var perkDef = Data().Perks[x.Perk];
                // The unlock level is derived from the perk's star and the unit's rarity.
                var perkUnlockedLevel = CardInfoUtils.GetPerkUnlockedLevel(x.Star, unitDef.Rarity);

                perkController.Init(perkDef, GetPerkSprite(perkDef.Id), false, perkUnlockedLevel);
                perkItems.Add(perkController);
            });
            return perkItems;
        }

        public List<PerkItemController> GetInitializedPerks(CardInfo cardInfo)
        {
            var unlockedPerkIds = CardInfoUtils.GetUnlockedPerks(cardInfo);
            var lockedPerks = CardInfoUtils.GetLockedPerks(cardInfo.Definition, unlockedPerkIds);
            // Unlocked perks are added before locked ones, and this order is the display order.
            var perkItems = new List<PerkItemController>(unlockedPerkIds.Count + lockedPerks.Count());

            unlockedPerkIds.ForEach(delegate(string x)
            {
                var perkController = factory.CreatePerkItem(x);
                var perkDef = Data().Perks[x];

                perkController.Init(perkDef, GetPerkSprite(perkDef.Id), true, -1);
                perkItems.Add(perkController);
            });
            lockedPerks.ForEach(delegate(UnitPerk x)
            {
                var perkController = factory.CreatePerkItem(x.Perk);
                var perkDef = Data().Perks[x.Perk];
                var perkUnlockedLevel = CardInfoUtils.GetPerkUnlockedLevel(x.Star, cardInfo.Definition.Rarity);

                perkController.Init(perkDef, GetPerkSprite(perkDef.Id), false, perkUnlockedLevel);
                perkItems.Add(perkController);
            });
            return perkItems;
        }

        public void SetPerkItems(List<PerkItemController> perks, UnitDefinition unitDef)
        {
            // get new perks and clear perk items.
            newPerkIds.Clear();
            for (int i = 0; i < perks.Count; i++)
            {
                // Items are matched by perk id. A perk counts as new if it is unlocked now and was
                // either absent before or locked before. On the first call the old list is empty,
                // so every unlocked perk is marked new.
                var item = perkItems.Find(x => x.PerkDef.Id == perks[i].PerkDef.Id);
                if ((item == null && perks[i].Unlocked) || (item != null && !item.Unlocked && perks[i].Unlocked))
                {
                    newPerkIds.Add(perks[i].PerkDef.Id);
                }
            }
            // Clearing has to come after the comparison, which reads the old items. Their
            // GameObjects are destroyed.
            ClearPerkItems();

            // set perks.
            for (int i = 0; i < perks.Count; i++)
            {
                // The passed items now belong to this controller, and the next SetPerkItems call
                // destroys them.
                perks[i].transform.SetParent(perkContainer);
                perks[i].transform.localScale = Vector3.one;
                perkItems.Add(perks[i]);
            }
            perks.ForEach(delegate(PerkItemController x) { x.MouseEvent =  OnPerkEvent; });

            // hide section if no perks are set or card is a spell.
            perkContainer.transform.parent.parent.gameObject.SetActive(perks.Count > 0 && !unitDef.UnitType.Equals("Spell"));
        }

        public IEnumerator PlayNewPerksAnim()
        {
            for (int i = 0; i < perkItems.Count; i++)
            {
                if (newPerkIds.Contains(perkItems[i].PerkDef.Id))
                { StartCoroutine(perkItems[i].View.PlayAddAnimation()); }
            }
            yield break;
        }

        public void Reset()
        {
            perkContainer.transform.parent.parent.gameObject.SetActive(true);
            // Scrolls the row back to its left end.
            scrollView.horizontalNormalizedPosition = 0;
        }

        private void ClearPerkItems()
        {
            perkItems.ForEach(delegate(PerkItemController x) { Destroy(x.gameObject); });
            perkItems.Clear();
        }

        private Sprite GetPerkSprite(string id)
        { return Root.Instance.Res.Load<Sprite>("Sprites/Perks/" + id) ?? App.Vis.PrototypeUtils.GetPlaceholderIcon(); }

        private void OnPerkEvent(PerkItemController perkController, bool mouseDown)
        {
            if (mouseDown)
            {
                OpenPerkDescription(perkController);
            }
            else
            {
                ClosePerkDescription();
            }
        }

        private void OpenPerkDescription(PerkItemController perkController)
        {
            // Only one popup exists at a time, and opening another closes the previous one.
            if (perkDescription != null)
            {
                ClosePerkDescription();
            }

            var go = Root.Instance.Res.Instantiate(perkDescriptionPrefab);
            // The popup is placed in "DescriptionContainer", three levels above the item. Its
            // pivot is at bottom centre and its size is fixed at 435 by 151.
            go.transform.SetParent(perkController.transform.parent.parent.parent.FindChild("DescriptionContainer"));
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            (go.transform as RectTransform).pivot = new Vector2(0.5f, 0f);
            (go.transform as RectTransform).sizeDelta = new Vector2(435f , 151f);

            perkDescription = go.GetComponent<PerkDescription>();

            perkDescription.Init(TextUtils.GetPerkName(perkController.PerkDef.Name),
                Root.Instance.Text.GetText(perkController.PerkDef.Description),
                GetPerkSprite(perkController.PerkDef.Id));
        }

        private void ClosePerkDescription()
        {
            // The field is not cleared here. Unity's null check reports the component as null once
            // the destroy has taken effect.
            if (perkDescription != null)
                Destroy(perkDescription.gameObject);
        }

        private static App.Db.IData Data() { return Root.Instance.Session.Data; }
    }
}
