/*
 * Runs a window where the player picks a summoner body and, for the two main summoners, clothing
 * pieces and a skin colour, previews them on a character sprite, and pays for or saves the result.
 * Init wires the tab buttons and starts LoadSummoner with the saved body; LoadSummoner builds the
 * character, applies the saved options and opens a first tab. Each tab click clears the item list
 * and refills it with item controllers. Their clicks either change the shared
 * customVisualContainer through ApplyCustomVisuals or load another summoner, and each change
 * recomputes the price of the pieces not yet unlocked into customsToBuy and customsCost. The buy
 * button purchases those pieces; when nothing is left to buy it calls Save, which sends a changed
 * look to the server and closes, showing again the profile window passed to Init.
 */
using System.Collections;
using System.Collections.Generic;

using App.Db;
using App.Usr.Data;
using App.Net.Api;
using Lib.Ui;
using Lib.Ui.Comp;
using Lib.Vis;

using UnityEngine;

namespace App.Ui
{
    /// <summary>
    /// Depends on the base WindowController for View, Context and the window lifecycle; Init must
    /// run before any button or item callback, because it creates the lists and cost objects they
    /// use.
    /// </summary>
    public class CustomisationController : WindowController
    {
        /// <summary>
        /// Tint applied to a category tab's Image when it loses or gains selection in
        /// SelectCategory.
        /// </summary>
        [SerializeField] private Color BTN_TAB_OFF_COLOR;
        [SerializeField] private Color BTN_TAB_ON_COLOR;

        /// <summary>
        /// Prefabs instantiated per list entry: one for clothing pieces, one for summoner bodies,
        /// one for skin colour buttons.
        /// </summary>
        [SerializeField] private GameObject customItemRes;
        [SerializeField] private GameObject customSummonerItemRes;
        [SerializeField] private GameObject skinColorBtnRes;

        /// <summary>
        /// Busy indicators: the first covers the item list while a category loads, the second
        /// covers the character while it is rebuilt.
        /// </summary>
        [SerializeField] private GameObject categoryLoadingGo;
        [SerializeField] private GameObject summonerLoadingGo;


        private CustomisationView customView;
        /// <summary>
        /// Set only when a main summoner's character is built; it holds the chosen visual per group
        /// and is what Save and CalculateCustomsPrice read.
        /// </summary>
        private Vis.CustomVisualDataContainer customVisualContainer;
        private Vis.SkinColor skinColor;
        /// <summary>
        /// Controllers currently shown in the list; SelectCategory clears it and the two Load
        /// methods refill it.
        /// </summary>
        private List<SummonerCustomItemCntr> customControllers;
        /// <summary>
        /// Prefab group of the clothing tab being shown, or null on the summoner tab; its name
        /// doubles as the category key for visual data.
        /// </summary>
        private Vis.SummonerCustomGroup currentCustomGroup;
        /// <summary>
        /// The one highlighted list item; clicking it again toggles it off for clothing, and is
        /// ignored for summoners.
        /// </summary>
        private SummonerCustomItemCntr selectedItem;
        private CButton selectedCategory;

        /// <summary>
        /// Total price and gear ids of the chosen pieces the user has not unlocked; rebuilt from
        /// scratch by CalculateCustomsPrice on each change.
        /// </summary>
        private Cost customsCost;
        private List<string> customsToBuy;

        /// <summary>
        /// Window hidden while this one is open and reactivated when it closes or saves.
        /// </summary>
        private GameObject profileWindow;

        /// <summary>
        /// Local object holding only the body id being previewed; it starts from the saved body and
        /// is compared with it in Save.
        /// </summary>
        private CardInfo currentSummoner;


        /// <summary>
        /// Expects param to be the profile window GameObject; anything else leaves profileWindow
        /// null.
        /// </summary>
        public override void Init(object param)
        {
            this.profileWindow = param as GameObject;
            customsToBuy = new List<string>();
            customsCost=new Cost();

            customView = View as CustomisationView;

            customControllers = new List<SummonerCustomItemCntr>();

            // Must exist before LoadSummoner starts, since that coroutine writes DefinitionId on
            // its first step.
            currentSummoner = new CardInfo();

            // The profile window is hidden only once the open animation finishes, so it stays
            // visible behind this window while it opens.
            customView.OpenFinished+=OnWindowOpenFinished;

            customView.Initialize();
            RefreshUserCurrency();

            // firstInit makes LoadSummoner open a starting tab itself, so no tab needs clicking
            // here.
            categoryLoadingGo.SetActive(true);
            StartCoroutine(LoadSummoner(Context.User.Customization.BodyId, true));


            customView.BtnHair.onClick.AddListener(
                () => 
                {
                    LoadCustomCategory(customView.BtnHair, "hair");
                });

            customView.BtnFemaleHair.onClick.AddListener(
                () => 
                {
                    LoadCustomCategory(customView.BtnFemaleHair, "f_hair");
                });

            customView.BtnTshirt.onClick.AddListener(
                () =>
                {
                    LoadCustomCategory(customView.BtnTshirt,"tshirt");
                });

            customView.BtnFemaleTshirt.onClick.AddListener(
                () =>
                {
                    LoadCustomCategory(customView.BtnFemaleTshirt,"f_tshirt");
                });

            customView.BtnLogo.onClick.AddListener(
                () =>
                {
                    LoadCustomCategory(customView.BtnLogo,"tshirt_logo");
                });

            customView.BtnShorts.onClick.AddListener(
                () =>
                {
                    LoadCustomCategory(customView.BtnShorts,"shorts");
                });

            customView.BtnFemaleSkirt.onClick.AddListener(
                () =>
                {
                    LoadCustomCategory(customView.BtnFemaleSkirt,"f_skirt");
                });

            customView.BtnHats.onClick.AddListener(
                () =>
                {
                    LoadCustomCategory(customView.BtnHats, "hat");
                });

            customView.BtnFemaleHats.onClick.AddListener(
                () =>
                {
                    // The female hat tab also lists gear typed "hat", so shared hats appear for
                    // both bodies.
                    LoadCustomCategory(customView.BtnFemaleHats, "f_hat", "hat");
                });

            customView.BtnBeard.onClick.AddListener(
                () =>
                {
                    LoadCustomCategory(customView.BtnBeard, "beard");
                });

            customView.BtnSummoners.onClick.AddListener(
                () =>
                {
                    // Summoner bodies are stored as gear of type "bodyId", the same key
                    // CalculateCustomsPrice adds for the body.
                    LoadSummonersCategory(customView.BtnSummoners, "bodyId");
                });


            // The buy button doubles as the save button: with nothing left to buy, OnBuyAllClick
            // calls Save.
            customView.BtnBuyAllCustoms.onClick.AddListener(OnBuyAllClick);

            customView.BtnSkinColorSelector.onClick.AddListener(
                () =>
                {
                    // Passes the current colour name so the selector can mark it; skinColor is set
                    // only after a main summoner has loaded.
                    customView.ShowSkinColorsSelector(true,this.skinColor.CurrentColor.Name);
                });       
            
            customView.BtnBuyGems.onClick.AddListener(
                () =>
                {
                    HudHelper.OpenShop(ShopContentLoader.GemsCategory);
                }
            );

            customView.BtnBuyCoins.onClick.AddListener(
                () =>
                {
                    HudHelper.OpenShop(ShopContentLoader.CoinsCategory);
                }
            );

            // The back button also answers the device back key and closes the window without
            // saving.
            customView.BtnBack.BackKeyClick = true;
            customView.BtnBack.InjectUiContext(Context);
            customView.BtnBack.onClick.AddListener(Close);

            // The full screen closer is optional; when present, tapping it closes the window the
            // same way the back button does.
            FullScreenWindowCloser closer = gameObject.GetComponentInChildren<FullScreenWindowCloser>();

            if (closer != null)
            {
                closer.OnClick = Close;
            }
            
            // Starts the price display at zero; the first LoadSummoner skips its price
            // recalculation.
            customView.SetCustomsPrice(customsCost, 0);
            // Unsubscribed in OnDestroy so the user events do not keep calling into a destroyed
            // window.
            Context.User.Events.OnCurrencyChanged += RefreshUserCurrency;
        }

        public void RefreshUserCurrency()
        {
            customView.RefreshUserCurrency(Context.User);
        }

        /// <summary>
        /// Clears only the price shown; customsToBuy is left as is so pending purchase replies can
        /// still be counted against it.
        /// </summary>
        private void ResetCustomsCost()
        {
            customsCost = new Cost();
            customView.SetCustomsPrice(customsCost, 0);
        }
        
        /// <summary>
        /// Walks every chosen visual plus the body, skips ids the user already owns, and sums Soft
        /// and Hard prices of the rest. Example: an owned hat, a shirt costing 50 SC and a body
        /// costing 10 HC give Soft 50, Hard 10 and two ids to buy.
        /// </summary>
        private void CalculateCustomsPrice()
        {
            customsToBuy=new List<string>();
            customsCost = new Cost();

            Dictionary<string, string> customChoices = new Dictionary<string, string>();

            if (customVisualContainer != null)
            {
                customChoices = customVisualContainer.GetCustomVisualSet();
            }
            // The body is priced like any other gear so that buying a locked summoner goes through
            // the same purchase path.
            customChoices.Add("bodyId",currentSummoner.DefinitionId);
            
            //Collect all customisations into list
            foreach (KeyValuePair<string, string> visual in customChoices)
            {
                if (Context.User.UnlockedSummonerGear.Contains(visual.Value))
                {
                    continue;
                }

                SummonerGearDefinition gearDef = Context.User.Data.SummonerGear.Find(x => x.ID.Equals(visual.Value));
                    
                if (gearDef != null)
                {
                    // Gear priced zero in both currencies is not added, so it never counts as
                    // something to buy.
                    if (gearDef.SC > 0 || gearDef.HC > 0)
                    {
                        customsCost.Soft += gearDef.SC;
                        customsCost.Hard += gearDef.HC;

                        customsToBuy.Add(visual.Value);
                    }
                }
            }

            customView.SetCustomsPrice(customsCost, customsToBuy.Count);
        }

        #region Load Setup

        /// <summary>
        /// category names both the gear type and the prefab group to load; category2 adds a second
        /// gear type to the list.
        /// </summary>
        private void LoadCustomCategory(CButton btnCategory, string category, string category2 = "")
        {
            // Clicking the tab already shown does nothing, which also avoids rebuilding the list.
            if (currentCustomGroup != null && currentCustomGroup.name.Equals(category))
            {
                return;
            }

            // Clothing applies only to the male and female bodies; other summoners get a message
            // and the tab stays unchanged.
            if(!currentSummoner.DefinitionId.Equals(Globals.SummonerMale) && !currentSummoner.DefinitionId.Equals(Globals.SummonerFemale))
            {
                UiMessageBox.OpenMessage(string.Empty, Context.TextManager.GetText("STR_CANNOT_CUSTOMISE"));
                return;
            }

            SelectCategory(btnCategory, category);

            // Lists gear of either type that is on sale or already owned, so retired items remain
            // for users who have them.
            List<SummonerGearDefinition> categoryGear = Context.User.Data.SummonerGear.FindAll(
                x =>
                    (x.Type.Equals(category) || x.Type.Equals(category2)) &&
                    (x.InShop || Context.User.UnlockedSummonerGear.Contains(x.ID)));

            string usedVisualId = string.Empty;

            // The id worn now in this group decides which new list item starts highlighted.
            Vis.CustomVisualData customVisualData = customVisualContainer.GetCustomVisualData(category);
            
            if(customVisualData != null)
            {
                usedVisualId = customVisualData.VisualId;
            }

            // The group prefab loads asynchronously; categoryGear and usedVisualId are captured
            // for the callback.
            StartCoroutine(Root.Instance.AsyncFactory.LoadSummonerCustoms(category,
                (GameObject go) =>
                {
                    if (go != null)
                    {
                        currentCustomGroup = go.GetComponent<Vis.SummonerCustomGroup>();

                        for(int i=0;i<categoryGear.Count;i++)
                        {
                            // Gear whose id has no matching entry in the loaded group gets no list
                            // item.
                            Vis.SummonerCustomGroup.SummonerCustoms custom = currentCustomGroup.Customs.Find(x => x.Name.Equals(categoryGear[i].ID));
                        
                            if(custom != null)
                            {
                                string visualId = custom.Name;
                                bool unlocked = Context.User.UnlockedSummonerGear.Contains(visualId);

                                // The first sprite of the custom serves as the item's thumbnail,
                                // tinted with the custom's colour.
                                SummonerCustomItemCntr customItem = Instantiate(customItemRes).GetComponent<SummonerCustomItemCntr>();
                                customItem.InjectUiContext(Context);
                                customItem.Init(categoryGear[i],
                                    custom.Sprites[0],
                                    custom.Color,
                                    unlocked,
                                    OnCustomItemClick);

                                // Keeps selectedItem pointing at the item for what is worn, so a
                                // later click on it toggles it off.
                                if(usedVisualId.Equals(visualId))
                                {
                                    selectedItem = customItem;
                                    customItem.Select(true);
                                }

                                customControllers.Add(customItem);

                                customView.AddCustomItem(customItem.gameObject);
                            }
                        }

                        // Items are created in gear list order, so sorting afterwards sets the
                        // display order.
                        SortItems(customControllers);
                    }

                    // Runs even when the group failed to load, so the indicator does not stay on.
                    categoryLoadingGo.SetActive(false);
                }));
        }

        /// <summary>
        /// Builds the body list synchronously from gear data, with no prefab group and no
        /// thumbnails.
        /// </summary>
        private void LoadSummonersCategory(CButton btnCategory, string category)
        {
            // Compares the button itself, since currentCustomGroup is null on this tab and cannot
            // serve as the guard.
            if (selectedCategory != null && ReferenceEquals(btnCategory, selectedCategory))
            {
                return;
            }

            // Clearing the group means a later clothing tab click is never skipped by the group
            // name check in LoadCustomCategory.
            currentCustomGroup = null;

            SelectCategory(btnCategory, category);

            List<SummonerGearDefinition> categoryGear = new List<SummonerGearDefinition>();

            // The male body is always first, built in code with Order 0, since it is not taken
            // from the gear data.
            categoryGear.Add(CreateCustomizeSummonerItem(Globals.SummonerMale, 0));

            // Other bodies appear only once the user meets the level or mission requirement held
            // in the globals.
            if (Context.User.Data.Utils.FulFillRequirements(Context.User.Data.Globals.SummonerSkinsLockedLevelOrMission, Context.User))
            {
                categoryGear.AddRange(Context.User.Data.SummonerGear.FindAll(
                    x => x.Type.Equals(category) && (x.InShop || Context.User.UnlockedSummonerGear.Contains(x.ID))));
            }

            string currentSummonerId = currentSummoner.DefinitionId;

            for (int i = 0; i < categoryGear.Count; i++)
            {
                SummonerGearDefinition gear = categoryGear[i];
                
                string visualId = gear.ID;
                bool unlocked = Context.User.UnlockedSummonerGear.Contains(visualId);

                // Summoner items pass a null sprite and white colour; OnSummonerItemClick reloads
                // the character instead of changing visuals.
                SummonerCustomItemCntr customItem = Instantiate(customSummonerItemRes).GetComponent<SummonerCustomItemCntr>();
                customItem.InjectUiContext(Context);
                customItem.Init(gear,
                    null,
                    Color.white,
                    unlocked ,
                    OnSummonerItemClick);

                if(currentSummonerId.Equals(visualId))
                {
                    selectedItem = customItem;
                    customItem.Select(true);
                }

                customControllers.Add(customItem);

                customView.AddCustomItem(customItem.gameObject);
            }
            
            SortItems(customControllers);

            // Turns off the indicator SelectCategory turned on, since this method finishes in one
            // call.
            categoryLoadingGo.SetActive(false);
        }

        /// <summary>
        /// Restyles the tabs, then empties the list and controller list so a Load method can refill
        /// them.
        /// </summary>
        private void SelectCategory(CButton btnCategory,string category)
        {
            if (selectedCategory != null)
            {
                selectedCategory.GetComponent<UnityEngine.UI.Image>().color = BTN_TAB_OFF_COLOR;
            }
            btnCategory.GetComponent<UnityEngine.UI.Image>().color = BTN_TAB_ON_COLOR;
            selectedCategory = btnCategory;

            categoryLoadingGo.SetActive(true);
            customView.RemoveAllItems();
            customControllers.Clear();
        }

        /// <summary>
        /// Sorts by GearDef.Order ascending and then sets each item's sibling index to its list
        /// position, so the on-screen order follows. List.Sort is not stable, so items with equal
        /// Order may appear in any order.
        /// </summary>
        private void SortItems(List<SummonerCustomItemCntr> itemsCntr)
        {
            itemsCntr.Sort((x,y) =>
                x.GearDef.Order > y.GearDef.Order ? 1 :
                x.GearDef.Order == y.GearDef.Order ? 0 : -1);

            for (int i=0;i<itemsCntr.Count;i++)
            {
                itemsCntr[i].transform.SetSiblingIndex(i);
            }
        }
        #endregion

        private IEnumerator LoadSummoner(string summonerId, bool firstInit = false)
        {
            // Set before the first yield, so callers that start this coroutine see the new id at
            // once.
            currentSummoner.DefinitionId = summonerId;

            customView.SprCharacter.gameObject.SetActive(false);
           
            summonerLoadingGo.SetActive(true);

            // delay sprite loading on window enter
            float delay = firstInit ? 0.5f : 0.2f;
            yield return new WaitForSeconds(delay);

            // Waits until the character is built and its callback has run, so the coroutine ends
            // only after setup.
            yield return StartCoroutine(Root.Instance.AsyncFactory.CreateCharacter(summonerId,
                (GameObject charGo) =>
                {
                    // Only the male and female bodies carry a visual container and skin colour
                    // components; other summoners skip that setup.
                    bool isMainSummoner = summonerId.Equals(Globals.SummonerMale) || summonerId.Equals(Globals.SummonerFemale);

                    if (isMainSummoner)
                    {
                        customVisualContainer = charGo.GetComponent<Vis.CustomVisualDataContainer>();
                        // Applies the saved choices to the new character; the visual container is
                        // replaced on each main summoner load, so earlier unsaved picks are not
                        // carried over.
                        customVisualContainer.SetCustomisations(Context.User.Customization.SpriteOptions, currentSummoner.DefinitionId, false);

                        skinColor = charGo.GetComponent<Vis.SkinColor>();
                        // Skin buttons are built only once per window, even when the body is
                        // switched back and forth.
                        CreateSkinColorButtons();
                        customView.SetSkinColor(this.skinColor.CurrentColor.Color);
                    }

                    if (firstInit)
                    {
                        if (isMainSummoner)
                        {
                            bool isFemale = summonerId.Equals(Globals.SummonerFemale);
                            // On opening, a main summoner starts on the hat tab of its gender, and
                            // any other body starts on the summoner tab.
                            LoadCustomCategory(isFemale ? customView.BtnFemaleHats : customView.BtnHats,
                                isFemale ? "f_hat" : "hat",
                                "hat");
                        }
                        else
                        {
                            LoadSummonersCategory(customView.BtnSummoners, "bodyId");
                        }
                    }

                    customView.SprCharacter.gameObject.SetActive(true);

                    // Draws the character 60 above the window canvas on the UI layer so it appears
                    // over the window's elements.
                    int canvasSortingOrder = customView.GetComponent<Canvas>().sortingOrder;
                    string canvasSortingLayer = "UI";

                    customView.SprCharacter.InsertSprite(charGo, true, canvasSortingOrder + 60,canvasSortingLayer);
                    customView.SprCharacter.OnSpriteClick = OnHeroVisualClick;

                    StartCoroutine(Utils.FadeId(charGo));

                    summonerLoadingGo.SetActive(false);

                    // Shows or hides the clothing tabs to match the loaded body.
                    customView.EnableCustomCategories(isMainSummoner,summonerId);

                    // The first load shows the saved look, which needs no price; later loads
                    // recompute it from the new container.
                    if (!firstInit)
                    {
                        this.CalculateCustomsPrice();
                    }
                }));
        }

        /// <summary>
        /// Creates one button per colour in the skin palette; each click recolours the skin and the
        /// preview swatch and redraws the visuals.
        /// </summary>
        private void CreateSkinColorButtons()
        {
            if (customView.SkinColorsExist()) return;

            for (int i = 0; i < skinColor.Colors.Colors.Count; i++)
            {
                CButton btn = Instantiate(skinColorBtnRes).GetComponent<CButton>();                
                btn.InjectUiContext(Context);
                btn.SetName(skinColor.Colors.Colors[i].Name);
                btn.GetComponent<UnityEngine.UI.Image>().color = skinColor.Colors.Colors[i].Color;
                
                btn.onClick.AddListener(
                    () =>
                    {
                        // The button's name was set to the colour name, which SetSkinColor uses to
                        // choose the colour.
                        skinColor.SetSkinColor(btn.name);
                        customView.SetSkinColor(this.skinColor.CurrentColor.Color);
                        customVisualContainer.ResolveVisuals();
                    });

                customView.AddSkinBtn(btn.gameObject);
            }
        }

        /// <summary>
        /// Builds a gear definition for a body that is not part of the gear data, typed "bodyId" so
        /// the summoner list treats it like gear.
        /// </summary>
        private SummonerGearDefinition CreateCustomizeSummonerItem(string id, int order)
        {
            SummonerGearDefinition def = new SummonerGearDefinition
            {
                ID = id,
                Type = "bodyId",
                Order = order,
            };

            return def;
        }

        private void OnDestroy()
        {
            // During application quit the user context may already be torn down, so the
            // unsubscribe is skipped.
            if (!Root.IsQuitting)
            {
                Context.User.Events.OnCurrencyChanged -= RefreshUserCurrency;
            }
        }

        /// <summary>
        /// Hides the profile window once this window covers it.
        /// </summary>
        private void OnWindowOpenFinished(Window window)
        {
            if (profileWindow != null)
            {
                profileWindow.SetActive(false);
            }
        }

        /// <summary>
        /// Random.Range with ints excludes the upper bound, so rand is 0 to 99 and values above 49
        /// give Summon half of the time, Cast otherwise.
        /// </summary>
        public void OnHeroVisualClick(UiSprite unit)
        {
            Animator anim = unit.SpriteAnimator;

            // Only a character standing idle reacts, so taps during an animation do not restart
            // it.
            if (anim.GetCurrentAnimatorStateInfo(0).IsName(Vis.Defs.Triggers.Idle))
            {
                int rand = Random.Range(0, 100);

                if (rand > 49)
                {
                    anim.SetTrigger(Vis.Defs.Triggers.Summon);
                }
                else
                {
                    anim.SetTrigger(Vis.Defs.Triggers.Cast);
                }
            }
        }

        private void OnBuyAllClick()
        {
            // With nothing to buy, the button saves and closes instead.
            if (customsToBuy.Count > 0)
            {
                // The full cost in both currencies must be payable; otherwise no purchase is sent.
                if (Context.User.CanPay(customsCost))
                {
                    Root.Instance.UiManager.ShowNetActionLoading(true);
                    // Purchases are sent between DelayActions and FlushActions, one per gear id.
                    Root.Instance.Session.User.Actions.DelayActions();

                    // Counts replies in the closure; when it reaches the number of ids, the list
                    // is cleared and the loading overlay hidden. Example: three ids send three
                    // purchases, and the third reply ends the wait.
                    int respCounter = 0;

                    for (int i = 0; i < customsToBuy.Count; i++)
                    {
                        string gearId = customsToBuy[i];

                        SummonerCustomItemCntr item = customControllers.Find(x => x.GearDef.ID.Equals(gearId));

                        if (item != null)
                        {
                            // Marks the item as owned on screen as soon as the purchase is sent.
                            item.Refresh(true);
                        }

                        Root.Instance.Session.User.Actions.BuySummonerGear(gearId,
                            (EmptyResponse resp) =>
                            {
                                respCounter++;

                                if (respCounter == customsToBuy.Count)
                                {
                                    customsToBuy.Clear();
                                    Root.Instance.UiManager.HideNetActionLoading();
                                }
                            });
                    }

                    // The shown price drops to zero while customsToBuy stays filled until every
                    // reply has arrived.
                    ResetCustomsCost();
                    Root.Instance.Session.User.Actions.FlushActions();
                }
                else
                {
                    // Splits the cost to report the currency that falls short. Example: a cost of
                    // 100 soft and 5 hard with 10 hard and 50 soft on hand fails in full but
                    // passes the hard check, so the soft shortage is shown.
                    Cost softCost = new Cost { Soft = customsCost.Soft };
                    Cost hardCost = new Cost { Hard = customsCost.Hard };

                    if (!Context.User.CanPay(hardCost))
                    {
                        UiMessageBox.OpenNotEnoughResources(hardCost);
                    }
                    else
                    {
                        UiMessageBox.OpenNotEnoughResources(softCost);
                    }
                }
            }
            else
            {
                this.Save();
            }
        }

        /// <summary>
        /// Clicking the highlighted item toggles it; clicking another one moves the highlight and
        /// applies that item's visual.
        /// </summary>
        private void OnCustomItemClick(SummonerCustomItemCntr customItem)
        {
            //Unselect item if same is clicked
            if (selectedItem == customItem)
            {
                selectedItem.Select(!selectedItem.Selected);

                if (selectedItem.Selected)
                {
                    ApplyCustomVisuals(customItem.GearDef.ID);
                }
                else
                {
                    // Deselecting clears the group's visual and every connected group's visual,
                    // then redraws and reprices.
                    customVisualContainer.GetCustomVisualData(currentCustomGroup.name).SetVisual(null,Color.white,string.Empty);

                    Vis.SummonerCustomGroup.SummonerCustoms custom = currentCustomGroup.Customs.Find(x => x.Name.Equals(customItem.GearDef.ID));

                    for (int i = 0; i < custom.ConnectedGroupIds.Count; i++)
                    {
                        customVisualContainer.GetCustomVisualData(custom.ConnectedGroupIds[i]).SetVisual(null,Color.white, string.Empty);
                    }

                    selectedItem = null;
                    customVisualContainer.ResolveVisuals();
                    this.CalculateCustomsPrice();
                }
            }
            else
            {
                if (selectedItem != null)
                {
                    selectedItem.Select(false);
                }
                customItem.Select(true);
                ApplyCustomVisuals(customItem.GearDef.ID);

                selectedItem = customItem;
            }
        }

        /// <summary>
        /// Clicking the current body does nothing; any other body rebuilds the character.
        /// </summary>
        private void OnSummonerItemClick(SummonerCustomItemCntr customItem)
        {
            if (selectedItem == customItem)
            {
                return;
            }

            if (selectedItem != null)
            {
                selectedItem.Select(false);
            }

            customItem.Select(true);

            // StartCoroutine runs LoadSummoner up to its first yield, so DefinitionId already
            // holds the new id when the price is computed next; the load callback computes it
            // again once the new container exists.
            StartCoroutine(LoadSummoner(customItem.GearDef.ID));
            this.CalculateCustomsPrice();
            selectedItem = customItem;
        }

        /// <summary>
        /// Sets the visual for the current group and for each group the custom names as connected,
        /// then redraws and reprices.
        /// </summary>
        private void ApplyCustomVisuals(string CustomItemId)
        {
            Vis.SummonerCustomGroup.SummonerCustoms custom = null;
            
            // Looks up the custom by gear id, which matches the custom names as in
            // LoadCustomCategory.
            custom = currentCustomGroup.Customs.Find(x => x.Name.Equals(CustomItemId));
            
            List<Sprite> sprites = custom.Sprites;
            Color color = custom.Color;
            //Test skin for naked customItem looks better when colored with skincolor
            if (custom.Name.Equals("naked"))
            {
                color = skinColor.CurrentColor.Color;
            }
            customVisualContainer.GetCustomVisualData(currentCustomGroup.name).SetVisual(sprites, color, custom.Name);

            //Get bound groups
            for (int i = 0; i < custom.ConnectedGroupIds.Count; i++)
            {
                // Connected groups are children of the current group's object, found by id; ids
                // with no child are skipped.
                Transform boundGroupTransform = currentCustomGroup.transform.FindChild(custom.ConnectedGroupIds[i]);

                if (boundGroupTransform != null)
                {
                    Vis.SummonerCustomGroup boundGroup = boundGroupTransform.GetComponent<Vis.SummonerCustomGroup>();
                    // In a bound group, the custom with the same name as the chosen one supplies
                    // the sprites, and the chosen id is stored.
                    Vis.SummonerCustomGroup.SummonerCustoms boundCustom = boundGroup.Customs.Find(x => x.Name.Equals(custom.Name));

                    customVisualContainer.GetCustomVisualData(boundGroup.name).SetVisual(boundCustom.Sprites, boundCustom.Color, custom.Name);
                }
            }

            customVisualContainer.ResolveVisuals();

            this.CalculateCustomsPrice();
        }

        /// <summary>
        /// Reactivates the profile window, then closes this window by name; unsaved choices are not
        /// kept.
        /// </summary>
        private void Close()
        {
            profileWindow.SetActive(true);

            if (customsToBuy.Count > 0)
            {
                Context.WindowManager.CloseWindow(this.name, false);
            }
            else
            {
                Context.WindowManager.CloseWindow(this.name, false);
            }
        }

        /// <summary>
        /// Compares the current look and body with the saved ones and sends an update only when
        /// something differs; otherwise it closes right away.
        /// </summary>
        private void Save()
        {
            Dictionary<string, string> customisation = new Dictionary<string, string>();

            if (customVisualContainer != null)
            {
                customisation = customVisualContainer.GetCustomVisualSet();
            }

            // Skin colour is added by name so it counts in the comparison below.
            if (skinColor != null)
            {
                customisation.Add("skin_color", skinColor.CurrentColor.Name);
            }

            bool changedCostumes = false;
            bool changedSummoner = false;

            // Any key not saved yet or any changed value marks the costumes as changed, and the
            // loop stops at the first one.
            foreach (KeyValuePair<string, string> kv in customisation)
            {
                if (!Context.User.Customization.SpriteOptions.ContainsKey(kv.Key))
                {
                    changedCostumes = true;
                    break;
                }
                else
                {
                    if (Context.User.Customization.SpriteOptions[kv.Key].Equals(kv.Value))
                    {
                        continue;
                    }
                    else
                    {
                        changedCostumes = true;
                        break;
                    }
                }
            }

            if (!currentSummoner.DefinitionId.Equals(Context.User.Customization.BodyId))
            {
                changedSummoner = true;
            }

            // Only one request is sent, carrying the body and the full look together.
            if (changedCostumes || changedSummoner)
            {
                Root.Instance.UiManager.ShowNetActionLoading(false);
                profileWindow.SetActive(true);
                
                // Sends only what changed, keeping the saved values for the rest; the window
                // closes once the server replies.
                // The server keeps each choice as an index, so the look is sent as indexes.
                Dictionary<string, int> customisationTemp = changedCostumes ? customVisualContainer.GetCustomVisualIndexes() : Context.User.Customization.SpriteOptions;
                if (changedCostumes && skinColor != null)
                {
                    // Skin colour is stored as the index of the current colour in the palette.
                    customisationTemp["skin_color"] = skinColor.Colors.Colors.IndexOf(skinColor.CurrentColor);
                }
                // When the body did not change, the saved body id is sent again.
                string summonerIdTemp = changedSummoner ? currentSummoner.DefinitionId : Context.User.Customization.BodyId;

                Context.User.Actions.UpdateUserAvatar(Context.User.Name,
                    customisationTemp,
                    summonerIdTemp,
                    (UpdateUserAvatarResponse response) =>
                    {
                        Root.Instance.UiManager.HideNetActionLoading();
                        // Closing waits for the server reply, so the profile window is shown again
                        // only after the save completes.
                        Close();
                    });
            }
            else
            {
                Close();
            }
        }
    }
}
