/*
 * Hosts the spawned unit card inside the chest card panel and handles the back and the new-unit
 * light rays for the reveal.
 */
using UnityEngine;

namespace App.Ui
{
    public class UnitChestCardView : ChestCardView
    {
        [SerializeField]
        private RectTransform pnlCardParent;

        [SerializeField]
        private RectTransform pnlNewUnitLightrays;

        /// <summary>
        /// Centres the card on its parent with both anchors at (0.5, 0.5) and resets scale and
        /// position. SetAsFirstSibling makes it draw behind the panel's other children.
        /// </summary>
        public void AddUnitCard(GameObject card)
        {
            var rectTransform = card.GetComponent<RectTransform>();
            rectTransform.SetParent(pnlCardParent);
            rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            rectTransform.anchorMin = new Vector2(0.5f, 0.5f);

            rectTransform.localScale = Vector3.one;
            rectTransform.localPosition = Vector3.zero;
            rectTransform.SetAsFirstSibling();
        }

        public void ShowNewUnitLightRays()
        {
            pnlNewUnitLightrays.gameObject.SetActive(true);
            // As the first sibling the rays draw behind the unit card, which was moved to the
            // front of the list earlier.
            pnlNewUnitLightrays.SetAsFirstSibling();
        }

        public void RevealCard()
        {
            CardBack.SetActive(false);
        }
    }
}
