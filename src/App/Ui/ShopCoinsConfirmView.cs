/*
 * Lays out the coin purchase dialog: a description, a price with an optional timed discount, a
 * slot for the card preview, and star particles layered between the window and the card.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Lib.Ui;
using Lib.Ui.Comp;

namespace App.Ui
{
  public class ShopCoinsConfirmView : Window
  {
    public CButton BtnBuy;
    public CButton BtnBack;

    [SerializeField] protected RectTransform pnlCardParent;
    [SerializeField] protected TextMeshProUGUI lblDesc;
    [SerializeField] protected TextMeshProUGUI lblPrice;

    [SerializeField] private RibbonDiscountController discountCntr;
    [SerializeField] protected GameObject starsParticles;

    #region Public methods

    public Vector3 GetCardPanelPosition()
    {
      return pnlCardParent.position;
    }

    public void Init(string desc, ShopCardController.ShopItemData data, UiContext context)
    {
      lblDesc.text = desc;
      SetCost(data);

      // The stars render one step above the window canvas and the card panel two steps above, so
      // the particles appear over the dialog but behind the card. The card panel needs its own
      // Canvas for this.
      int currentOrder = base.GetComponent<Canvas>().sortingOrder;
      starsParticles.GetComponent<ParticleSystemRenderer>().sortingOrder = currentOrder + 1;
      pnlCardParent.GetComponent<Canvas>().sortingOrder = currentOrder + 2;

      starsParticles.SetActive(false);
    }

    public void AddCard(GameObject card)
    {
      RectTransform t = card.GetComponent<RectTransform>();
      t.SetParent(pnlCardParent);
      t.localScale = Vector3.one;
      t.localPosition = Vector3.zero;
    }

    public void ShowParticles (bool state) {
      starsParticles.gameObject.SetActive(state);
    }

    private void SetCost(ShopCardController.ShopItemData data) {
      // A discount applies when HCDiscount is positive and the timestamp is either 0 or still in
      // the future. Example: a timestamp 100 seconds ahead gives secondsLeft 100, so the price is
      // struck through and the ribbon shows HC minus HCDiscount.
      long secondsLeft = data.HCDiscountTimestamp - TimeUtils.UnixTimeNow();
      bool timeDiscount = data.HCDiscount > 0 && (data.HCDiscountTimestamp == 0 || secondsLeft > 0);

      if (timeDiscount) {
        lblPrice.text = TextUtils.StrikeThrough(data.HC.ToString());

        discountCntr.gameObject.SetActive(true);
        // The ribbon receives a callback that re-runs SetCost. Once the timestamp has passed, that
        // switches the dialog back to the plain price and hides the ribbon.
        discountCntr.Init(data.HC - data.HCDiscount, null,  data.HCDiscountTimestamp, () => {
          SetCost(data);
        });
      } else {
        discountCntr.gameObject.SetActive(false);
        lblPrice.text = data.HC.ToString();
      }    
    }
    #endregion
  }

}
