/*
 * Reuses the coin confirm flow as a thank-you screen after a gem purchase, showing a title and
 * description. With a card, it clones that card with the gem amount in its countdown slot and
 * prepares gem particles. Without a card, it shows a monthly icon with lightrays and a bump
 * animation instead. The purchase effect plays by itself a quarter second after Init. Gem
 * particles are moved to the card panel once opening finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Lib.Ui;
using App.Db;

namespace App.Ui
{
  public class ShopGemsThxController : ShopCoinsConfirmController
  {
    public class ShopGemsThxData : ShopCoinsConfirmController.CoinsConfirmData
    {
      public string Title;
      public string Description;      
      public int Amount;
    }

    private ShopGemsThxView gemsThxView;
    private ShopGemsThxData thxData;

    #region Init
    protected override void Awake()
    {
      base.Awake();
      
      View.OpenFinished += OnWindowOpenFinished;
    }

    public override void Init(object param)
    {
      gemsThxView = View as ShopGemsThxView;
      // The base fields are filled from the same parameter and view so that inherited Close and
      // PlayOnBoughtEffect work. Base Init is not called, so no buy listener is attached.
      thxData = param as ShopGemsThxData;
      coinsConfirmData = param as CoinsConfirmData;
      coinsConfirmView = View as ShopCoinsConfirmView;
      
      gemsThxView.Init(thxData.Description, thxData.Title, Context);

      if (thxData.ShopCoinsCard != null)
      {
        CreateGemsParticles();

        gemsThxView.ImgMonthlyIcon.gameObject.SetActive(false);
        ShopCardController newCardCntr = CreateCoinsCard(thxData.ShopCoinsCard);
        newCardCntr.View.SetIsCollected(false);
        newCardCntr.View.ShowLocalizedPrice(false);
        newCardCntr.View.ShowCountdown(true);
        newCardCntr.View.SetCountdown(thxData.Amount.ToString());     
        if (newCardCntr.View.FreeCardHighlight != null){
          newCardCntr.View.FreeCardHighlight.SetActive(false);        
        }
      } else {
        // Without a card, the lightrays and bump animator go on the icon so that
        // PlayOnBoughtEffect still has targets.
        lightrays = ShopHelper.AddCardLightrays(gemsThxView.ImgMonthlyIcon.transform.parent, Vector3.one);        
        bumpAnimator = gemsThxView.ImgMonthlyIcon.gameObject.AddComponent<Animator>();
        bumpAnimator.runtimeAnimatorController = bumpAnimatorCntr;

        gemsThxView.ImgMonthlyIcon.gameObject.SetActive(true);

        // The sprite loads asynchronously, and the null check skips the assignment if the image is
        // gone by the time the callback runs.
        Root.Instance.AsyncFactory.Ui.GetShopItemIcon("Sprites/Shop/monthly_cart", (spr) => {
          if (gemsThxView.ImgMonthlyIcon != null) {
            gemsThxView.ImgMonthlyIcon.sprite = spr;
          }        
        }, gemsThxView.ImgMonthlyIcon);
      }            

      gemsThxView.BtnBack.BackKeyClick = true;
      gemsThxView.BtnBack.InjectUiContext(Context);
      gemsThxView.BtnBack.onClick.AddListener(Close);
      GetComponent<FullScreenWindowCloser>().OnClick = Close;              

      // Invoke finds the inherited method by name and calls it after 0.25 seconds.
      Invoke("PlayOnBoughtEffect", 0.25f);
    }

    private void CreateGemsParticles()
    {
      GameObject HCParticlesRes = Root.Instance.UiManager.Resources.GetGameObjectRes("UiGemsParticles");
      customParticlePool = Instantiate(HCParticlesRes, Root.Instance.UiManager.Env.SceneCanvas.transform).GetComponent<CustomParticlePool>();
      customParticlePool.OnParticleFinish = hudCntrl.HudDataLoader.GemsPanelBump;
      // Extra particles grow by 5 per Index step, so Index 2 adds 10.
      customParticlePool.ParticleCount = customParticlePool.ParticleCount + (thxData.Index * 5);

      RectTransform localTransform = customParticlePool.transform as RectTransform;
      localTransform.localScale = Vector3.one;
    }
    #endregion
    
    #region Event handlers
    /// <summary>
    /// The particle pool is positioned only after opening finishes, using the card panel's position
    /// at that point; the pool exists only in the card branch.
    /// </summary>
    private void OnWindowOpenFinished (Lib.Ui.Window window) {
      if (customParticlePool != null)
      {
        RectTransform localTransform = customParticlePool.transform as RectTransform;
        localTransform.position = gemsThxView.GetCardPanelPosition();
      }
    }    
    #endregion
  }
}
