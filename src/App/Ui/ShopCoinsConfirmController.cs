/*
 * Drives the confirm dialog for buying coins. Init titles the view from the tapped card, clones
 * that card into the dialog as a preview, and wires buy, back and outside clicks. BuyCoins checks
 * the user's funds, starts a coin particle burst that bumps the HUD coin panel, plays the reveal
 * effects and sends the purchase; the loading indicator is hidden when the reply arrives. While
 * the window is open, the HUD is sorted above it, and it is pushed back on close. CreateCoinsCard
 * must run before PlayOnBoughtEffect, because it sets up the lightrays, glow and bump animator
 * that the effect uses.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using Lib.Ui;
using App.Db;
using UnityEngine.EventSystems;
using TMPro;

namespace App.Ui
{
  public class ShopCoinsConfirmController : WindowController
  {
    /// <summary>
    /// Parameter for Init: the tapped card, the prefab to clone for display, and Index, which
    /// scales the particle count.
    /// </summary>
    public class CoinsConfirmData
    {
      public ShopCardController ShopCoinsCard;
      public GameObject ShopItemRes;
      public int Index;
    }
    
    [SerializeField] protected RuntimeAnimatorController bumpAnimatorCntr;
    protected Animator bumpAnimator;

    protected GameObject lightrays;
    private Transform glowEffect;
    
    protected ShopCoinsConfirmView coinsConfirmView;
    protected CoinsConfirmData coinsConfirmData;
    protected CustomParticlePool customParticlePool;
    protected MainHudController hudCntrl;    
    private ShopCardController newCardCntr;

    #region Init
    protected override void Awake()
    {
      base.Awake();

      View.OpenStart += OnOpenStarted;
      View.CloseFinished += OnCloseFinished;     
      
      // Later HUD sorting and particle setup read hudCntrl, so they depend on this lookup finding
      // the main frame.
      var mainFrame = Root.Instance.UiManager.GetController<MainFrameController>();
      if (mainFrame != null) {
        this.hudCntrl = mainFrame.Hud<MainHudController>();
      }
    }

    public override void Init(object param)
    {
      coinsConfirmView = View as ShopCoinsConfirmView;
      coinsConfirmData = param as CoinsConfirmData;

      // The card's Bonus text is used as the name when it is not empty; otherwise its Name is
      // used.
      string cardName = !string.IsNullOrEmpty(coinsConfirmData.ShopCoinsCard.Data.Bonus) ? coinsConfirmData.ShopCoinsCard.Data.Bonus :  coinsConfirmData.ShopCoinsCard.Data.Name;
      coinsConfirmView.Init(Context.TextManager.GetText("STR_BUY") + " " + cardName, coinsConfirmData.ShopCoinsCard.Data, Context);
      CreateCoinsCard(coinsConfirmData.ShopCoinsCard);
      coinsConfirmView.BtnBuy.onClick.AddListener(BuyCoins);
      coinsConfirmView.BtnBack.BackKeyClick = true;
      coinsConfirmView.BtnBack.InjectUiContext(Context);
      coinsConfirmView.BtnBack.onClick.AddListener(Close);
      GetComponent<FullScreenWindowCloser>().OnClick = Close;
    }

    /// <summary>
    /// Clones the display prefab at the source card's size and turns it into a static preview: buy
    /// is disabled and the name, ribbons and bottom line are hidden. A bump animator, a glow and
    /// lightrays are attached for PlayOnBoughtEffect. The controller is returned so subclasses can
    /// adjust its view further.
    /// </summary>
    protected ShopCardController CreateCoinsCard(ShopCardController shopcard){

      GameObject itemDisplayGo = Instantiate(coinsConfirmData.ShopItemRes);
      Vector2 siz = (shopcard.gameObject.transform as RectTransform).sizeDelta;
      (itemDisplayGo.transform as RectTransform).sizeDelta = siz;

      newCardCntr = itemDisplayGo.GetComponent<ShopCardController>();

      bumpAnimator = newCardCntr.gameObject.AddComponent<Animator>();
      bumpAnimator.runtimeAnimatorController = bumpAnimatorCntr;

      newCardCntr.InjectUiContext(Context);
      newCardCntr.Init(shopcard.Data, null);
      newCardCntr.TimeUserEffect = null;
      newCardCntr.View.HideBottomLine();
      newCardCntr.View.ShowName(false);
      newCardCntr.View.BtnBuy.interactable = false;
      newCardCntr.View.ShowBonusRibon(false);
      newCardCntr.View.ShowDiscountRibbon(false);

      //Glow
      glowEffect = newCardCntr.transform.Find("GlowParent");
      // The glow is optional in the prefab. When present, it starts hidden, and PlayOnBoughtEffect
      // turns it on.
      if (glowEffect != null){
        ShopHelper.AddCardGlow(glowEffect);
        glowEffect.gameObject.SetActive(false);
      }

      //lightrays instance
      lightrays = ShopHelper.AddCardLightrays(newCardCntr.transform, new Vector3(0.7f, 0.7f, 1f));

      coinsConfirmView.AddCard(itemDisplayGo);
        
      return newCardCntr;
    }

    private void CreateCoinsParticles()
    {
      GameObject CoinsParticlesRes = Root.Instance.UiManager.Resources.GetGameObjectRes("UiCoinsParticles");
      customParticlePool = Instantiate(CoinsParticlesRes, Root.Instance.UiManager.Env.SceneCanvas.transform).GetComponent<CustomParticlePool>();
      customParticlePool.OnParticleFinish = hudCntrl.HudDataLoader.CoinsPanelBump;
      // Extra particles grow by 7 per Index step, so Index 3 adds 21 to the prefab's own count.
      customParticlePool.ParticleCount = customParticlePool.ParticleCount + (7 * coinsConfirmData.Index);

      RectTransform localTransform = customParticlePool.transform as RectTransform;
      localTransform.localScale = Vector3.one;
      localTransform.position = coinsConfirmView.GetCardPanelPosition();
    }
    #endregion

    #region Event handlers

    private void BuyCoins()
    {
      // The cost is looked up for the store item through the user data utilities, and the purchase
      // only proceeds if the user can pay it.
      Db.Cost realCost = Context.User.Data.Utils.GetStoreItemCost(coinsConfirmData.ShopCoinsCard.StoreItem);
      if (Context.User.CanPay(realCost))
      {
        // The loading indicator shown here is hidden in OnEmptyResponse when the server replies.
        Root.Instance.UiManager.ShowNetActionLoading(true);

        CreateCoinsParticles();   
        float coinsAmount = coinsConfirmData.ShopCoinsCard.StoreItem.Amount;
        // The HUD is handed the amount plus the bonus, along with Index. For example, Amount 500
        // and Bonus 50 give 550.
        HudHelper.EnableManualScUpdate((int)coinsAmount + coinsConfirmData.ShopCoinsCard.StoreItem.Bonus, coinsConfirmData.Index);

        PlayOnBoughtEffect();

        Context.User.Actions.BuyCoins(coinsConfirmData.ShopCoinsCard.StoreItem.Amount, OnEmptyResponse);
      }
      else
        UiMessageBox.OpenNotEnoughResources(realCost);
    }

    private void OnEmptyResponse(Net.Api.EmptyResponse resp)
    {  
      Root.Instance.UiManager.HideNetActionLoading();
    }

    /// <summary>
    /// Each effect is switched off and then on, so it restarts from the beginning even if it is
    /// already active. Emission and the bump trigger are skipped when their objects were never
    /// created.
    /// </summary>
    protected void PlayOnBoughtEffect()
    {
      Context.SoundManager.PlaySfx("ChestItemReveal");

      if (customParticlePool != null)
         customParticlePool.Emit(true);  

      // lightrays has no null check, so CreateCoinsCard or a subclass must have set it before this
      // runs.
      lightrays.SetActive(false);
      lightrays.SetActive(true);
      
      if (bumpAnimator != null) 
        bumpAnimator.SetTrigger("BumpNew");
      
      if (glowEffect != null)
      {
        glowEffect.gameObject.SetActive(false);
        glowEffect.gameObject.SetActive(true);
      }

      coinsConfirmView.ShowParticles(false);
      coinsConfirmView.ShowParticles(true);
    }

    protected void Close()
    {
      coinsConfirmView.ShowParticles(false);
      // Hides the stars before closing this window by its name.
      Context.WindowManager.CloseWindow(name, false);
    }
    
    private void OnOpenStarted(Window window)
    {
      AcquireHud();
    }

    private void OnCloseFinished(Window window)
    {
      ReleaseHud();
    }
    #endregion

    #region Private methods

    private void ReleaseHud() {
      hudCntrl.HudView.SetSortingOrder(-1);
    }

    private void AcquireHud()
    {
      // Adding 100 to the topmost window's canvas order puts the HUD above this window while it is
      // open; ReleaseHud drops it to -1 on close.
      int windowCanvasOrder = Root.Instance.UiManager.WindowManager.GetLastWindowCanvasOrder();
      hudCntrl.HudView.SetSortingOrder(windowCanvasOrder + 100);
    }
    #endregion
  }
}
