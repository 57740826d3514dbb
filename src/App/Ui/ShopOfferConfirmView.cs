/*
 * Shows a shop offer: a title, a description, one cost label with a coin or gem icon, and a panel
 * where the controller places the preview card.
 */
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;
using Lib.Ui.Comp;
using App.Usr.Data;
using App.Db;
using App.Ui;

namespace App.Ui
{
	public class ShopOfferConfirmView : Window
    {
        public CButton BtnBuy;
        public CButton BtnBack;

        [SerializeField]
        private Text lblTitle;
        [SerializeField]
        private Text lblDescription;
        [SerializeField]
        private Text lblCost;
		[SerializeField]
		private Image imgCostIcon;
        [SerializeField]
        private Sprite imgCoin;
        [SerializeField]
        private Sprite imgGem;
        [SerializeField]
        private RectTransform pnlCard;
        
		public virtual void Init (ShopOfferConfirmController.ShopOfferConfirmParams shopOfferData, UiContext context)
		{
            lblTitle.text = shopOfferData.Name;
            lblDescription.text = shopOfferData.Description;
							
            // There is only one cost label, so when both prices are positive the hard cost, set
            // second, is what shows. For example, 100 coins and 5 gems display "5" with the gem
            // icon.
            if(shopOfferData.CostSC > 0)
            {
                SetSoftCost(shopOfferData.CostSC);
            }

            if(shopOfferData.CostHC > 0)
            {
                SetHardCost(shopOfferData.CostHC);
            }
		}

        public void SetSoftCost(int sc)
        {
            lblCost.text = sc.ToString();
            imgCostIcon.sprite = imgCoin;
        }

        public void SetHardCost(int hc)
        {
            lblCost.text = hc.ToString();
            imgCostIcon.sprite = imgGem;
        }

        public void AddUnitCard(GameObject card)
        {
            var rt = card.GetComponent<RectTransform>();
            rt.SetParent(pnlCard);
            // Centred anchors plus a zero local position place the card in the middle of pnlCard
            // at unit scale.
            rt.anchorMax = new Vector2(0.5f, 0.5f);
            rt.anchorMin = new Vector2(0.5f, 0.5f);
            rt.localScale = Vector3.one;
            rt.localPosition = Vector3.zero;
        }
    }	
}
