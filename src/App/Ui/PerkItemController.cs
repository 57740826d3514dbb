/*
 * Represents one perk icon in the perks row. Init stores the definition, sets the icon and applies
 * the locked or unlocked state. Pointer press and release are passed through MouseEvent, which
 * PerksController sets to open and close the perk's description.
 */
using App.Db;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace App.Ui
{
    public class PerkItemController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private PerkItemView view;
        private PerkDefinition perkDef;

        [PublicAPI]
        public PerkDefinition PerkDef { get { return perkDef; } }
        [PublicAPI]
        public PerkItemView View { get { return view; } }
        [PublicAPI]
        public bool Unlocked { get; private set; }

        public void Init(PerkDefinition perk, Sprite sprite, bool unlocked, int unlockedAtLevel = -1)
        {
            perkDef = perk;
            SetPerkDefinition(perk);
            SetSprite(sprite);
            SetUnlocked(unlocked, unlockedAtLevel);
        }

        private void SetPerkDefinition(PerkDefinition perk)
        {
            perkDef = perk;
        }

        private void SetSprite(Sprite sprite)
        {
            view.SetImage(sprite);
        }

        private void SetUnlocked(bool unlocked, int unlockedAtLevel)
        {
            // A locked perk gets the label "<STR_LEVEL text> <level>", for example "Level 5". The
            // default -1 would be printed as it is. An unlocked perk gets null, which makes the
            // view hide the label.
            var unlockedString = unlocked ? null : string.Format("{0} {1}", Root.Instance.Text.GetText("STR_LEVEL"),
                unlockedAtLevel);
            view.SetUnlocked(unlocked, unlockedString);
            Unlocked = unlocked;
        }

        /// <summary>
        /// Invoked with no null check, so it must be set before any pointer event reaches the item.
        /// </summary>
        public System.Action<PerkItemController, bool> MouseEvent;

        public void OnPointerDown(PointerEventData eventData)
        {
            Debug.Log( this.name + " Was Clicked.");
            // Passes true on press and false on release, so a description stays open only while
            // the pointer is held down.
            MouseEvent(this, true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Debug.Log( this.name + " Was Clicked.");
            MouseEvent(this, false);
        }
    }
}
