/*
 * Shows another user's details. Init passes the user info to the view, turns each of the user's
 * units into an enemy unit description, builds cards from them and places the cards into the
 * slots. Selecting a card opens its detail and turns off the back button's back-key handling; a
 * HeroCardOpenClose event with "Close" turns it back on. Registration with the UI event dispatcher
 * happens in Awake and is undone in OnDestroy, which also destroys every card still in a slot.
 */
using System.Collections.Generic;
using System.Linq;
using App.Db;
using App.Usr.Data;
using Lib.Ui;
using Lib.Ui.Evt;
using UnityEngine;

namespace App.Ui
{
    public class UserDetailsWindowController : WindowController
    {
        public class Params
        {
            public UserInfo Info;
        }

        public List<SlotController> Slots;

        private Params parameters;
        private UserDetailsWindowView userDetailView;

        public Params Parameters
        {
            get { return parameters; }
        }

        protected override void Awake()
        {
            base.Awake();
            this.userDetailView = this.GetComponent<UserDetailsWindowView>();
            Root.Instance.UiManager.EventDispatcher.Register(this.OnUiEvent);
        }

        public override void Init(object param)
        {
            // A direct cast: any param that is not a Params throws here.
            this.parameters = (Params)param;
            var userInfo = this.parameters.Info;

            this.userDetailView.Init(userInfo);

            var enemyUnits = userInfo.Units.Select(unit => new EnemyDefinition.EnemyUnit()
                        {
                            UnitId = unit.Id,
                            Level = unit.Level,
                            ExtraPerks = unit.EquippedPerks
                        })
                .ToList();

            var cardControllers = new BaseCardContentLoader().GetInitializedEnemyCards(BaseCardContentLoader.LoadCardPrefab(), enemyUnits);

            AddCardsSlots(cardControllers, this.Slots, true);

            this.userDetailView.BtnBack.BackKeyClick = true;
            this.userDetailView.BtnBack.InjectUiContext(this.Context);
            this.userDetailView.BtnBack.onClick.AddListener(() =>
                                       {
                                           this.Context.WindowManager.CloseWindow(this.name, false);
                                       });
        }

        public void AddCardsSlots(List<CardController> cardControllers, List<SlotController> slots, bool skipEmptySlots)
        {
            // slotCounter advances when a card is placed, or for a null card only when
            // skipEmptySlots is false, and the loop stops once every slot is used. With cards [A,
            // null, B] and three slots, skipping puts A and B in slots 0 and 1 and hides slot 2.
            // Not skipping puts them in slots 0 and 2 and leaves slot 1 empty and visible.
            int slotCounter = 0;
            for (int i = 0; i < cardControllers.Count; i++)
            {
                if (slotCounter >= slots.Count)
                {
                    break;
                }
                CardController cardController = cardControllers[i];

                if (cardController != null)
                {
                    var slotController = slots[slotCounter++];
                    cardController.SetCardType(CardController.CardType.Team);
                    slotController.AddCard(cardController);
                    cardController.SelectAction += OnCardSelect;
                    // Each placed card needs a DragComponent; turning it off keeps the cards fixed
                    // in their slots.
                    cardController.GetComponent<DragComponent>().enabled = false;
                }
                else if (!skipEmptySlots)
                {
                    slotCounter++;
                }
            }

            if (skipEmptySlots)
            {
                // Hides every slot that still has no card after placement.
                slots.ForEach(x =>
                {
                    if (x.Card == null)
                    {
                        x.gameObject.SetActive(false);
                    }
                });
            }
        }

        public void OnCardSelect(CardController cardController)
        {
            // Back-key handling stays off while the card detail is shown; OnUiEvent restores it.
            this.userDetailView.BtnBack.BackKeyClick = false;
            cardController.ShowDetail();
        }

        private void OnUiEvent(Lib.Ui.Evt.Event evt)
        {
            // evt.Param must be non-null for HeroCardOpenClose events, since Equals is called on
            // it.
            if (evt.Type == Types.HeroCardOpenClose && evt.Param.Equals("Close"))
            {
                this.userDetailView.BtnBack.BackKeyClick = true;
            }
        }

        protected override void OnDestroy()
        {
            this.Slots.Where(x => x.Card != null).Select(x => x.Card).ToList().ForEach(x => x.Destroy());

            // Skipped while Root reports quitting, so the dispatcher is not reached during
            // shutdown.
            if (!Root.IsQuitting)
            {
                Root.Instance.UiManager.EventDispatcher.Unregister(this.OnUiEvent);
            }
        }
    }
}
