/*
 * Holds the chest reward window's UI references and applies the controller's display requests: it
 * parents the chest and card objects and toggles the title, tap hint, continue buttons and
 * remaining-cards badge. Sorting orders are offset from the window canvas so cards, badge, chest
 * and coin effect draw above it. Initialize hides the continue buttons, tap label and badge and
 * sets those orders.
 */
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui.Comp;
using System.Collections;

namespace App.Ui
{
    public class RewardChestBaseView : Lib.Ui.Window
    {
        public CButton BtnChest;
        public GameObject PnlCoins;
        public GameObject PnlGems;
        public GameObject PnlXP;
        public GameObject PnlTrophy;
        [SerializeField] private RectTransform pnlChestParent;
        [SerializeField] private Text lblTitle;
        [SerializeField] private Text lblSubTitle;
        [SerializeField] private Text lblTapToOpen;
        [SerializeField] private Text lblRemainingCards;
        [SerializeField] private RectTransform pnlRewardItems;
        [SerializeField] private GameObject doubledCoinsEffect;
        [SerializeField] private GameObject pnlContinueButtons;
        [SerializeField] protected Text lblCoins;
        [SerializeField] protected Text lblGems;
        [SerializeField] protected Text lblXp;
        [SerializeField] protected Text lblTrophy;

        GameObject rewardChest;

        public virtual void Initialize()
        {
            pnlContinueButtons.gameObject.SetActive(false);
            lblTapToOpen.gameObject.SetActive(false);
            // If the window canvas order is 20, the badge and card panel get 120, the chest 30 and
            // the doubled-coin effect 130, so cards draw over the chest.
            int order = GetComponent<Canvas>().sortingOrder + 100;
            lblRemainingCards.transform.parent.gameObject.GetComponent<Canvas>().sortingOrder = order;
            lblRemainingCards.transform.parent.gameObject.SetActive(false);
            pnlRewardItems.GetComponent<Canvas>().sortingOrder = order;
        }

        public void AddChestItem(GameObject item)
        {
            RectTransform rt = item.GetComponent<RectTransform>();
            // After reparenting, scale and local position are reset so the item sits at the panel
            // origin at unit scale.
            rt.SetParent(pnlRewardItems);
            rt.localScale = Vector3.one;
            rt.localPosition = Vector3.zero;
        }

        public void AddChest(GameObject item)
        {
            rewardChest = item;
            Transform t = rewardChest.transform;
            t.SetParent(pnlChestParent);
            t.localScale = Vector3.one;
            t.localPosition = Vector3.zero;

            // The chest is moved onto the UI layer and sorting layer so it renders with this
            // canvas.
            int layer = LayerMask.NameToLayer("UI");
            Layers.SetLayer(rewardChest, layer);
            Layers.SetSortingLayer(rewardChest, "UI", (GetComponent<Canvas>().sortingOrder + 10));
        }

        public void PlayChestOpen()
        {
            ShowTitle(true);
            // AddChest must have run first, because rewardChest is null until then.
            rewardChest.GetComponent<Animator>().SetTrigger("ChestOpen");
        }

        public void ShowTitle(bool state)
        {
            if (lblTitle != null)
            {
                lblTitle.gameObject.SetActive(state);
            }
            if (lblSubTitle != null)
            {
                lblSubTitle.gameObject.SetActive(state);
            }
        }

        public void SetSubTitle(string subtitle)
        {
            if (lblSubTitle != null)
            {
                lblSubTitle.text = subtitle;
            }
        }

        public void ShowAdPanel()
        {
            lblTapToOpen.gameObject.SetActive(false);
        }

        public void ShowTapHint(bool state)
        {
            lblTapToOpen.gameObject.SetActive(state);
            // The hint and the chest button switch together, so hiding the hint also makes the
            // chest untappable. The controller checks this through interactable.
            BtnChest.interactable = state;
            BtnChest.gameObject.SetActive(state);
        }

        public void ShowContinueBtn(bool state)
        {
            pnlContinueButtons.gameObject.SetActive(state); 
        }

        public void SetRemainingCards(int count)
        {
            // The badge hides at zero, but its text is still updated.
            lblRemainingCards.transform.parent.gameObject.SetActive(count > 0);
            lblRemainingCards.text = count.ToString();
        }

        /// <summary>
        /// After a 0.2 s pause it writes sc as the new coin total and bumps the coin panel. The
        /// effect, if assigned, is lifted 110 above the window order.
        /// </summary>
        public IEnumerator DoubleUpCoins(int sc)
        {
            float stepDuration = 0.2f; 
            yield return StartCoroutine(WaitCoroutine.Start(stepDuration));
            lblCoins.text = sc.ToString();
            PnlCoins.GetComponent<Animator>().SetTrigger("Bump");

            if (doubledCoinsEffect != null)
            {
                int order = this.GetComponent<Canvas>().sortingOrder;
                Layers.SetSortingOrderOffset(doubledCoinsEffect, order + 110);
                doubledCoinsEffect.SetActive(true);
            }
        }
    }
}
