/*
 * Drives one unit card in the menus: its identity, visual state, animated detail view and upgrade
 * flow. Loaders call Init once, then a fill method calls SetId, which caches the unit definition
 * and card info that later methods read. A click on the card only raises SelectAction; ShowDetail
 * and CloseDetail share the animRunning flag. The upgrade button runs a coroutine that pays
 * through the session user's actions and then refills the card from the session's updated data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Lib;
using Lib.Ui;
using Lib.Ui.Evt;
using App.Db;
using App.Vis;
using App.Usr.Data;
using App.Net.Api;

namespace App.Ui
{
   public class CardController : Controller
   {
      public enum CardType
      {
         Team = 0,
         Inventory = 1
      }

      /// <summary>
      /// Raised after a level-up response arrives and the card has been refilled.
      /// </summary>
      public Action<CardController> CardLeveledUp;

      public Action<CardController> SelectAction;

      /// <summary>
      /// Raised with true when opening starts and false when closing starts, before the animations
      /// finish.
      /// </summary>
      public Action<CardController, bool> OnDetailChanged;

      public CardView View;

      public DetailController Detail;

      public CardCounterBar CardCounterBar;

      public Mover Mover;

      public Flipper Flipper;

      private DragComponent dragComponent;

      public UnitDefinition Definition => cachedDefinition;

      public CardInfo Info => cachedInfo;

      public Transform ContainerTransform { get; set; }

      private UnitDefinition cachedDefinition;

      private CardInfo cachedInfo;

      private bool freeInPool;

      private string id;

      private bool owned;

      private bool animRunning;

      public string Id => id;

      public CardType Type => cardType;

      /// <summary>
      /// Setting this shows the counter bar for owned cards and hides it otherwise.
      /// </summary>
      public bool Owned
      {
         get
         {
            return owned;
         }
         set
         {
            owned = value;
            if (!owned)
            {
               CardCounterBar.Hide();
            }
            else
            {
               CardCounterBar.Show();
            }
         }
      }

      private CardType cardType;

      /// <summary>
      /// Must run before SetRarity or anything else that reads Definition. id must be a key of
      /// Session.Data.Units, and unitInfo may be null for bare-definition cards.
      /// </summary>
      public void SetId(string id, CardInfo unitInfo)
      {
         this.id = id;
         cachedDefinition = Root.Instance.Session.Data.Units[id];
         cachedInfo = unitInfo;
         View.UpgradeBtn.SetName("BtnUpgrade_" + id);
         View.CardButton.SetName("Btn_" + id);
      }

      public void SetCardType(CardType type)
      {
         cardType = type;
      }

      /// <summary>
      /// Each call adds the listeners again, so a second call makes one click fire its handlers
      /// twice. The detail starts closed, without animation.
      /// </summary>
      public override void Init()
      {
         View.CardButton.onClick.AddListener(OnClick);
         View.UpgradeBtn.onClick.AddListener(delegate
         {
            StartCoroutine(OnUpgrade());
         });
         Detail.View.BtnClose.onClick.AddListener(delegate
         {
            CloseDetail(true);
         });
         Detail.ClickAction += delegate
         {
            CloseDetail(true);
         };
         dragComponent = GetComponent<DragComponent>();
         CloseDetail(anim: false);
         Detail.Init();
         Detail.BookmarkController.BookmarkChanged += OnBookmarksChanged;
      }

      public void ShowCardCounter(bool show)
      {
         CardCounterBar.gameObject.SetActive(show);
      }

      public void SetDraggable(bool draggable)
      {
         if (dragComponent != null)
         {
            dragComponent.enabled = draggable;
         }
      }

      public void SetRarity(string rarity)
      {
         CardView.RarityVisualDef rarityVisualDef = View.GetRarityVisualDef(rarity);
         View.SetRarity(rarityVisualDef);
         Detail.View.SetRarity(rarityVisualDef);
         // The unit type is passed along because spells use a different stat layout.
         Detail.DetailInfo.SetRarity(rarityVisualDef, Definition.UnitType);
         Detail.Skills.SkillsItems.ForEach(delegate (CardSkillItem x)
         {
            x.SetRarity(rarityVisualDef);
         });
      }

      /// <summary>
      /// Ignored while an open or close animation is running. The card moves toward the screen
      /// center and flips edge-on. The detail page is swapped in at the halfway point, and the card
      /// flips back.
      /// </summary>
      public void ShowDetail(string bookmarkId = "default_info")
      {
         if (!animRunning)
         {
            animRunning = true;
            View.MoveToFrontLayer();
            
            // Viewport (0.5, 0.45) is horizontally centered and slightly below the vertical
            // center; z 0.5 is the distance in front of the camera.
            Vector3 position = Root.Instance.UiManager.Env.SceneCanvas.Camera.ViewportToWorldPoint(new Vector3(0.5f, 0.45f, 0.5f));
            Mover.Move(position, 0.2f);
            
            Flipper.Flip(0f, 0.1f, delegate
            {
               Detail.Show(bookmarkId);
               Flipper.Flip(1f, 0.1f, delegate
               {
                  // Only the default info page loads the portrait animation; with no card info it
                  // falls back to the definition at star level 1.
                  if (bookmarkId == "default_info")
                  {
                     if (cachedInfo != null)
                     {
                        Detail.View.LoadPortraitAnimation(cachedInfo);
                     }
                     else
                     {
                        Detail.View.LoadPortraitAnimation(cachedDefinition, 1);
                     }
                  }
               });
               
               new Lib.Ui.Evt.Event(Types.HeroCardOpenClose, "Open").Send();
               // The flag clears after the first half-flip, not after the second.
               animRunning = false;
            });
            
            // Dragging stays off while the detail is open; CloseDetail turns it back on.
            if (dragComponent != null)
            {
               dragComponent.enabled = false;
            }

            OnDetailChanged?.Invoke(this, true);
         }
      }

      public void SetToMapMode(Camera camera, int soOffset)
      {
         Lib.Vis.Utils.ShowInWorldSpace(gameObject, true, camera, soOffset);
         View.SetLocked(false);
         View.EnergyGo.SetActive(false);
         CardCounterBar.Hide();
      }

      /// <summary>
      /// With anim false everything happens at once, which is how Init puts a fresh card into its
      /// closed state.
      /// </summary>
      public void CloseDetail(bool anim)
      {
         if (!animRunning)
         {
            animRunning = true;
            Detail.View.PortraitUi.Clear(true);
            if (anim)
            {
               Mover.Move(gameObject.transform.position, 0.2f);
               Flipper.Flip(0f, 0.1f, delegate
               {
                  Detail.Hide();
                  Flipper.Flip(1f, 0.1f, delegate
                  {
                     View.MoveToOriginalLayer();
                  });
                  new Lib.Ui.Evt.Event(Types.HeroCardOpenClose, "Close").Send();
                  animRunning = false;
               });
            }
            else
            {
               animRunning = false;
               Detail.Hide();
               View.MoveToOriginalLayer();
            }

            if (dragComponent != null)
            {
               dragComponent.enabled = true;
            }

            OnDetailChanged?.Invoke(this, false);
         }
      }

      private void OnClick()
      {
         SelectAction?.Invoke(this);
      }

      /// <summary>
      /// Reloads the portrait animation when the user switches back to the default info page, with
      /// the same fallback as ShowDetail.
      /// </summary>
      public void OnBookmarksChanged(List<Bookmark> boomarsks, Bookmark activeBoomark)
      {
         if (activeBoomark.Name == "default_info")
         {
            if (cachedInfo != null)
            {
               Detail.View.LoadPortraitAnimation(cachedInfo);
            }
            else
            {
               Detail.View.LoadPortraitAnimation(cachedDefinition, 1);
            }
         }
      }

      /// <summary>
      /// The card must be in the user's Cards, since the cost is read there by Id. If the user can
      /// pay the soft cost, a loading indicator covers creation of the unit visual, the level-up
      /// window opens with that visual, and the level-up request is sent. Otherwise a
      /// not-enough-resources box opens, whose action closes all windows and opens the coins shop.
      /// </summary>
      private IEnumerator OnUpgrade()
      {
         Cost cost = new Cost();
         DbDictionary<string, CardInfo> units = Root.Instance.Session.User.Cards;
         cost.Soft = units[Id].NextLevelUpCost;
         if (Root.Instance.Session.User.CanPay(cost))
         {
            Root.Instance.UiManager.ShowNetActionLoading(false);
            Visual currentUnitVisual = null;
            yield return StartCoroutine(Root.Instance.AsyncFactory.CreateUnit(cachedInfo.Definition, cachedInfo.Stars, delegate (GameObject unitGo)
            {
               currentUnitVisual = unitGo.GetComponent<Visual>();
            }));
            Root.Instance.UiManager.HideNetActionLoading();
            Root.Instance.UiManager.ShowNetActionLoading(true);
            Root.Instance.UiManager.WindowManager.OpenWindow(
               RCUiConfig.Window.NewHeroLevelUpWindow,
               new HeroLevelUpController.Param
               {
                  UnitInfo = cachedInfo,
                  CurrentVisual = currentUnitVisual
               });
            Root.Instance.Session.User.Actions.LevelUpUnit(Id, delegate (LevelUpUnitResponse res)
            {
               // The portrait animation reloads only when the re-read star count differs from the
               // cached info; FillCard then caches the re-read card through SetId.
               CardInfo cardInfo = Root.Instance.Session.User.Cards[Id];
               if (cardInfo.Stars != cachedInfo.Stars)
               {
                  Detail.View.LoadPortraitAnimation(cardInfo);
               }
               BaseCardContentLoader.FillCard(cardInfo, this);
               App.Tut.Tutorial tutorial = Root.instance.UiManager.Tutorial;
               if (tutorial != null)
               {
                  tutorial.FinishTutorialPart("UpgradeUnit");
               }
               Root.instance.UiManager.HideNetActionLoading();
               if (CardLeveledUp != null)
               {
                  CardLeveledUp(this);
               }
               // Puts the card back at the detail position, the same viewport point ShowDetail
               // uses.
               Mover.transform.position = Root.Instance.UiManager.Env.SceneCanvas.Camera.ViewportToWorldPoint(new Vector3(0.5f, 0.45f, 0.5f));
            });
         }
         else
         {
            UiMessageBox.OpenNotEnoughResources(cost, delegate
            {
               View.MoveToOriginalLayer();
               Root.Instance.UiManager.WindowManager.CloseAllWindows();
               HudHelper.OpenShop(ShopContentLoader.CoinsCategory);
            });
         }
      }

      /// <summary>
      /// Clears only SelectAction; the other callbacks stay attached.
      /// </summary>
      public void NullifyActions()
      {
         SelectAction = null;
      }

      public void Destroy()
      {
         UnityEngine.Object.Destroy(gameObject);
      }
   }
}
