/*
 * Extends the coin dialog view with a title label and a monthly icon. Its Init sets the title and
 * description instead of a price, and layers the stars and the card panel above the window the
 * same way the base view does.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Lib.Ui;

namespace App.Ui
{
  public class ShopGemsThxView : ShopCoinsConfirmView
  {

    public Image ImgMonthlyIcon;

    [SerializeField] private TextMeshProUGUI lblTitle;

    #region Public methods
    public void Init(string desc, string title, UiContext context)
    {
      lblDesc.text = desc;
      lblTitle.text = title;

      int currentOrder = base.GetComponent<Canvas>().sortingOrder;
      starsParticles.GetComponent<ParticleSystemRenderer>().sortingOrder = currentOrder + 1;
      pnlCardParent.GetComponent<Canvas>().sortingOrder = currentOrder + 2;

      starsParticles.SetActive(false);
    }

    #endregion
  }
}
