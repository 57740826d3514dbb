/*
 * Builds and manages one faction's column of inventory slots under this GameObject. InitSlots runs
 * once, creating a slot per card id named with SlotPrefix plus the id. AddCard and RemoveCard
 * route a card to the slot matching its Id, and Reset and OnDestroy pass through to every slot.
 * Call InitSlots before the slot methods, since slots stays null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace App.Ui
{
    public class FactionPanel : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI Name;
        [SerializeField]
        string factionName;
        readonly string SlotPrefix = "Slot_";
        bool initialized;
        public string FactionName
        {
            get { return factionName; }
        }

        public List<InventorySlot> Slots
        {
            get { return slots; }
        }

        List<InventorySlot> slots;

        public void SetName(string name)
        {
            Name.text = name;
        }

        /// <summary>
        /// Later calls return at once, so the slot set is fixed by the first call; an empty id list
        /// leaves the panel hidden.
        /// </summary>
        public void InitSlots(List<string> cardIds, GameObject slotPrefab)
        {
            if (initialized)
                return;

            slots = new List<InventorySlot>(cardIds.Count);

            for (var i = 0; i < cardIds.Count; i++)
            {
                AddSlot(slotPrefab, cardIds[i]);
            }

            if (cardIds.Count == 0)
                Hide();

            initialized = true;
        }

        /// <summary>
        /// Expects a slot whose Id equals the card's Id; Find returns null otherwise.
        /// </summary>
        public void RemoveCard(CardController card)
        {
            var s = slots.Find(x => x.Id == card.Id);
            s.RemoveCard(card);
        }

        /// <summary>
        /// Matches on the GameObject name that AddSlot built, e.g. id "A7" finds "Slot_A7".
        /// </summary>
        public void AddCard(CardController card)
        {
            var s = slots.Find(x => x.name == SlotPrefix + card.Id);
            s.AddCard(card);
        }

        public List<InventorySlot> GetEmptySlots()
        {
            return slots.Where(x => x.Card == null).ToList();
        }

        public List<CardController> GetCards()
        {
            var result = new List<CardController>();

            // Walks direct children only, taking the first CardController found on each child or
            // its descendants.
            for (var i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i).GetComponentInChildren<CardController>();
                if (child != null)
                    result.Add(child);
            }
            return result;
        }

        public void Reset()
        {
            // Tolerates being called before InitSlots.
            if (slots != null)
            {
                for (var i = 0; i < slots.Count; ++i)
                    slots[i].Reset();
            }
        }

        void AddSlot(GameObject slotPrefab, string name)
        {
            var inst = Root.Instance.Res.Instantiate(slotPrefab, true, null);
            inst.transform.SetParent(transform);
            // SetParent keeps world scale by default, so scale is set back to one under the panel.
            inst.transform.localScale = Vector3.one;
            inst.name = SlotPrefix + name;

            var slot = inst.GetComponent<InventorySlot>();
            slot.Id = name;
            slots.Add(slot);
        }

        void Hide()
        {
            gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            var componentsInChildren = GetComponentsInChildren<InventorySlot>();
            Array.ForEach(componentsInChildren, x => x.Destroy());
        }
    }
}
