/*
 * Presentation for a chest slot. It holds the serialized UI references, maps state changes onto
 * Animator triggers, and toggles the lock label, the containers and the action button.
 * ChestSlotController owns it and calls these methods from its Load path. The chest image and
 * OpenTimer are exposed directly.
 */
using Lib.Ui.Comp;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class ChestSlotView : MonoBehaviour
    {
        public Image ChestImage;
        public OpenTimer OpenTimer;

        [SerializeField] private GameObject slotContainer;
        [SerializeField] private GameObject cardContainer;

        [SerializeField] private CButton actionButton;
        [SerializeField] private TextMeshProUGUI StateText;
        [SerializeField] private TextMeshProUGUI TotalOpenTime;
        [SerializeField] private TextMeshProUGUI ChestSlot;

        [SerializeField] private GameObject lockedText;
        [SerializeField] private GameObject tapToUnlockText;

        private Animator animator;

        private void Awake()
        {
            animator = GetComponent<Animator>();
            // The gem lock label starts hidden; LockForGems shows it.
            lockedText.SetActive(false);
        }

        /// <summary>
        /// Takes milliseconds and shows them as hours through CRArenaUtils.
        /// </summary>
        public void SetTotalOpenTime(float time)
        {
            TotalOpenTime.text = CRArenaUtils.MilisecToHours(time);
        }

        public void SetChestIcon(string chestType)
        {
            // The sprite name is the chest type with a fixed prefix, looked up in the chests
            // resource group.
            ChestImage.sprite = Root.Instance.UiManager.Resources.GetSprite("chests", "battlechest_" + chestType);
        }

        // Animations
        public void PlayToOpenAnim()
        {
            // ChestSlotController fires these "to_" triggers for animated changes; the plain
            // triggers below serve immediate ones.
            animator.SetTrigger("to_open");
        }

        public void PlayToLockedAnim()
        {
            animator.SetTrigger("to_locked");
        }

        public void PlayUnlockingAnim()
        {
            animator.SetTrigger("to_unlocking");
        }

        // States
        public void SetToLockedState()
        {
            animator.SetTrigger("locked");
        }

        public void SetToUnlockingState()
        {
            animator.SetTrigger("unlocking");
        }

        public void SetToFinishedState()
        {
            animator.SetTrigger("open");
        }

        public void LockForGems(bool locked)
        {
            // The lock label and the tap-to-unlock group are always shown opposite each other.
            lockedText.SetActive(locked);
            tapToUnlockText.transform.parent.gameObject.SetActive(!locked);
        }

        public void SetToEmptyState()
        {
            slotContainer.gameObject.SetActive(true);
            cardContainer.gameObject.SetActive(false);
            // Reset is what turns the button back on.
            actionButton.enabled = false;

            animator.SetTrigger("empty");
        }

        public void SetButtonAction(Action action)
        {
            // Clearing first keeps repeated calls from stacking handlers.
            actionButton.onClick.RemoveAllListeners();
            actionButton.onClick.AddListener(() => { action(); });
        }

        public void SetStateText(string txt, TextAlignmentOptions alignment)
        {
            StateText.text = txt;
            StateText.alignment = alignment;
        }

        public void PlaySFX(string name)
        {
            Root.Instance.Sound.PlaySfx(name);
        }

        public void Reset()
        {
            // Undoes SetToEmptyState and LockForGems. Both containers, every card child and the
            // tap-to-unlock group become visible, the button is enabled and the lock label is
            // hidden. The Animator is not touched.
            slotContainer.gameObject.SetActive(true);
            cardContainer.gameObject.SetActive(true);
            actionButton.enabled = true;

            for (int i = 0; i < cardContainer.transform.childCount; i++)
            {
                cardContainer.transform.GetChild(i).gameObject.SetActive(true);
            }

            lockedText.SetActive(false);
            tapToUnlockText.transform.parent.gameObject.SetActive(true);
        }
    }
}
