/*
 * Drives one reward chest on screen: it shows how many rewards are left, lights the glow effects,
 * and plays the open animation with a glow for the rarity being revealed. The controller supplies
 * the tap handler and the release callback, then calls Open and SetCardsLeft. Playing is true
 * between the two open-animation callbacks. While it is true, the controller treats a tap as a
 * speed-up.
 */
using System;
using System.Collections.Generic;
using Lib.Ui.Comp;
using TMPro;
using UnityEngine;

namespace App.Ui {
    public class Chest : MonoBehaviour {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private TextMeshProUGUI cardLeft;

        [SerializeField]
        private GameObject chestGlowFX;

        [SerializeField]
        private List<GameObject> chestGlowFXObjs;

        private List<GameObject> chestGlowRarityFx;

        private Action cardReleaseAction;

        public bool Playing { get; private set; }

        public CButton ChestButton { get; set; }

        private void Awake() {
            // Every direct child of this node counts as one rarity glow. SetRarityEffect picks
            // among them by name.
            var rarityChestFxRoot = transform.FindChild("RewardScreenChestInner/RewardChestRarityFX");
            chestGlowRarityFx = new List<GameObject>();
            for (int i = 0; i < rarityChestFxRoot.childCount; i++) {
                chestGlowRarityFx.Add(rarityChestFxRoot.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// OnChestCardRelease invokes this action. The controller passes ReleaseCard.
        /// </summary>
        public void SetCardReleaseAction(Action action) {
            cardReleaseAction = action;
        }

        public void SetChestButtonAction(Action action) {
            // Clearing the listeners first means repeated calls replace the handler instead of
            // stacking handlers. ChestButton must already be assigned.
            ChestButton.onClick.RemoveAllListeners();
            ChestButton.onClick.AddListener(() => action());
        }

        public void OnChestCardRelease() {
            if(cardReleaseAction != null) {
                cardReleaseAction();
            }
            
        }

        public void OnOpenAnimationStart() {
            Playing = true;
        }

        public void OnOpenAnimationFinished() {
            Playing = false;
        }

        public void Open(string rarity) {
            animator.SetTrigger("open");
            SetRarityEffect(rarity);
        }

        public void SetCardsLeft(int count) {
            cardLeft.text = count.ToString();
            // The glow objects show only while the count is above zero. A count of 0 turns them
            // all off.
            ToggleChestGlowFXRenderers(count > 0);
        }
	    
	    public void ToggleChestGlowFXRenderers(bool visible)
	    {
            chestGlowFXObjs.ForEach(x => x.SetActive(visible));
	    }

        private void SetRarityEffect(string rarity) {
            for (int i = 0; i < chestGlowRarityFx.Count; i++) {
                // Only the child named rarity plus "GlowFX" stays active; for example, "Epic"
                // lights "EpicGlowFX". An empty rarity only matches a child named exactly
                // "GlowFX".
                chestGlowRarityFx[i].SetActive(chestGlowRarityFx[i].name == rarity + "GlowFX");
            }
        }
    }
}
