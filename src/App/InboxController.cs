/*
 * Queues inbox messages as pop-up windows and shows them one after another. CheckInbox loads the
 * saved seen id and asks the user's inbox to call back the matching Visit for each message. Each
 * Visit pushes an (id, open-window action) pair onto a stack, and ShowNextMessage pops and runs
 * one. When the window named in currentMsgWindowName finishes closing, OnUiEvent shows the next
 * message; if other windows are open, Update shows it once they are gone. Init must run first,
 * since it creates the stack and registers the UI event handler.
 */
using System;
using System.Collections.Generic;
using App.Usr.Data;
using UnityEngine;
using Lib.Ui.Evt;
using Event = Lib.Ui.Evt.Event;
using System.Linq;
using Lib.Ui;
using App.Usr.Data.Inbox;
using App.Net.Api;
using App.Ui;

namespace App
{
    /// <summary>
    /// Turns inbox messages into queued pop-up windows and shows them one at a time, and only while
    /// the map is enabled with no other window or tutorial step open.
    /// </summary>
    public class InboxController : MonoBehaviour, IInboxMessageVisitor
    {
        /// <summary>
        /// Highest message id the user has acknowledged, also saved in DataSaver. The -1 set by
        /// Init lets ids from 0 upward count as new until a saved value is loaded.
        /// </summary>
        private int seenMessageId;
        /// <summary>
        /// Name of the window opened by the most recent message action. Only a finished close of
        /// this window moves the queue on.
        /// </summary>
        private string currentMsgWindowName;
        /// <summary>
        /// True after Init and after ResumeFromSuspend, and cleared at the end of CheckInbox. This
        /// lets only the first inbox pass after start or resume re-show shop offers marked Always.
        /// </summary>
        private bool resumedFromSuspendFlag;
        /// <summary>
        /// Set when messages wait but another window is open. Update then polls until the screen is
        /// free.
        /// </summary>
        private bool postponeShow;
        /// <summary>
        /// The key is the message id and is used only to avoid queuing one message twice. The value
        /// opens the window when popped.
        /// </summary>
        private Stack<KeyValuePair<int, Action>> messagesToShow;

        /// <summary>
        /// Must run before CheckInbox or any Visit, because every Visit reads messagesToShow.
        /// </summary>
        public void Init()
        {
            messagesToShow = new Stack<KeyValuePair<int, Action>>();
            Root.Instance.UiManager.EventDispatcher.Register(OnUiEvent);

            seenMessageId = -1;
            resumedFromSuspendFlag = true;
        }

        #region visitor
        public void Visit(DefaultTextMessage message)
        {
            // Only messages newer than the seen id and not already queued qualify. For example,
            // with seenMessageId 5, message 5 is skipped and message 6 is queued.
            if (message.Id > seenMessageId && !messagesToShow.Any(x => x.Key == message.Id))
            {
                DefaultTextMessage msg = message;

                // The action runs later, from ShowNextMessage, and opens the window only at that
                // point.
                messagesToShow.Push(new KeyValuePair<int, Action>(msg.Id, () =>
                {
                    WindowController window = null;
                    // A message with a reward opens the promo reward window and passes it the keys
                    // of the user's cards. Without a reward it opens the plain message window.
                    if (msg.Reward != null)
                    {
                        List<string> ownedUnits = new List<string>(Root.Instance.Session.User.Cards.Keys);

                        PromoRewardController.PromoRewardData promoData = new PromoRewardController.PromoRewardData()
                        {
                            Reward = msg.Reward,
                            OwnedUnits = ownedUnits,
                            MessageText = msg.Text,
                            OnConfirm = () =>
                            {
                                // Confirming both raises the saved seen id and asks the server to
                                // delete the message.
                                SaveMessageId(msg.Id);
                                DeleteMessage(msg.Id);
                            }
                        };

                        window = Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.PromoRewardWindow, promoData);
                    }
                    else
                    {
                        InboxMsgController.MessageParams props = new InboxMsgController.MessageParams()
                        {
                            Message = msg,
                            OnConfirmClick = () =>
                            {
                                SaveMessageId(msg.Id);
                                DeleteMessage(msg.Id);
                            },
                            OnCloseClick = () =>
                            {
                                SaveMessageId(msg.Id);
                                DeleteMessage(msg.Id);
                            }
                        };

                        window = Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.InboxMessageWindow, props);
                    }

                    // If no window is returned, currentMsgWindowName keeps its earlier value.
                    if (window != null)
                    {
                        currentMsgWindowName = window.name;
                    }
                }));
            }
        }

        public void Visit(ShopOfferMessage message)
        {
            // ShowPopup is a string compared with the enum member's name. Offers marked Never are
            // never queued.
            if (message.ShowPopup.Equals(ShopOfferMessage.ShowPopUpTypes.Never.ToString()))
            {
                return;
            }

            // A new offer qualifies. On the first pass after start or resume, an offer marked
            // Always qualifies even if it was already seen.
            bool popup = message.Id > seenMessageId;

            if (resumedFromSuspendFlag)
            {
                if (message.ShowPopup.Equals(ShopOfferMessage.ShowPopUpTypes.Always.ToString()))
                {
                    popup = true;
                }
            }

            if (popup && !messagesToShow.Any(x => x.Key == message.Id))
            {
                ShopOfferMessage msg = message;

                // Purchasable offers open the special deal window, and buying or refusing only
                // saves the seen id; the message is not deleted. Free offers open the gift window
                // instead. An offer that is neither is not queued.
                if (msg.IsIAP() || msg.IsInGamePurchase())
                {
                    messagesToShow.Push(new KeyValuePair<int, Action>(msg.Id, () =>
                    {
                        ShopSpecialDealController.SpecialDealParams props = new ShopSpecialDealController.SpecialDealParams()
                        {
                            OfferMessage = msg,
                            OnBought = () =>
                            {
                                SaveMessageId(msg.Id);
                            },
                            OnRefuse = () =>
                            {
                                SaveMessageId(msg.Id);
                            }
                        };

                        WindowController window = Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.ShopSpecialDealWindow, props);
                        if (window != null)
                        {
                            currentMsgWindowName = window.name;
                        }
                    }));
                }
                else if (msg.IsFree())
                {
                    messagesToShow.Push(new KeyValuePair<int, Action>(msg.Id, () =>
                    {
                        GiftMessageController.GiftData giftData = new GiftMessageController.GiftData()
                        {
                            OfferMsg = msg,
                            OnClaim = () =>
                            {
                                SaveMessageId(msg.Id);
                            }
                        };

                        WindowController window = Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.GiftMessageWindow, giftData);
                        if (window != null)
                        {
                            currentMsgWindowName = window.name;
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// Trophy exchange messages pass their trophies and the reward's Hard amount as gems.
        /// Claiming saves the seen id and deletes the message.
        /// </summary>
        public void Visit(TrophyExchangeMessage message)
        {
            if (message.Id > seenMessageId && !messagesToShow.Any(x => x.Key == message.Id))
            {
                TrophyExchangeMessage msg = message;

                messagesToShow.Push(new KeyValuePair<int, Action>(msg.Id, () =>
                {
                    TrophyExchangeController.TrophyExchangeParams trophyParams = new TrophyExchangeController.TrophyExchangeParams()
                    {
                        Trophies = msg.Trophies,
                        Gems = msg.Reward.Hard,
                        OnClaim = () =>
                        {
                            SaveMessageId(msg.Id);
                            DeleteMessage(msg.Id);
                        }
                    };
                        
                    WindowController window = Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.TrophyExchangeWindow, trophyParams);
                    if (window != null)
                    {
                        currentMsgWindowName = window.name;
                    }
                }));
            }
        }

        public void Visit(InviteRewardMessage message)
        {
            // Invite messages are not filtered by the seen id, only by whether they are already
            // queued. They qualify on every pass for as long as the inbox still holds them.
            if (!messagesToShow.Any(x => x.Key == message.Id))
            {
                if (message.IsInviterMessage)
                {
                    // The inviter window gets no close callback here, so this controller neither
                    // saves nor deletes that message.
                    messagesToShow.Push(new KeyValuePair<int, Action>(message.Id, () =>
                    {
                        FacebookInviteController.Param props = new FacebookInviteController.Param()
                        {
                            Reward = true,
                            Message = message
                        };

                        WindowController window = Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.FacebookInviteWindow, props);
                        if (window != null)
                        {
                            currentMsgWindowName = window.name;
                        }
                    }));
                }
                else
                {
                    messagesToShow.Push(new KeyValuePair<int, Action>(message.Id, () =>
                    {
                        // Login completion runs CheckInbox again. The opened window is not
                        // recorded in currentMsgWindowName, so its close does not chain to the
                        // next message through OnUiEvent.
                        FacebookInvitedController.Param props = new FacebookInvitedController.Param()
                        {
                            Message = message,
                            OnLoginComplete = CheckInbox,
                            OnClose = () =>
                            {
                                SaveMessageId(message.Id);
                                DeleteMessage(message.Id);
                            }
                        };

                        Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.FacebookInvitedWindow, props);
                    }));
                }
            }
        }

        /// <summary>
        /// Attacked, localized and event messages are accepted by the visitor but never queued.
        /// </summary>
        public void Visit(AttackedMessage message)
        {
        
        }

        public void Visit(App.Usr.Data.Inbox.LocalizedMessage message)
        {

        }

        public void Visit(EventMessage message)
        {

        }
        #endregion

        /// <summary>
        /// The saved id replaces the in-memory one only when the key exists. The suspend flag is
        /// cleared only after the visits, because Visit(ShopOfferMessage) reads it.
        /// </summary>
        public void CheckInbox()
        {
            if (Root.Instance.DataSaver.HasKey(RCUiConfig.DataKey.SeenInboxMsg))
            {
                seenMessageId = Root.Instance.DataSaver.GetInt(RCUiConfig.DataKey.SeenInboxMsg);
            }

            Root.Instance.Session.User.Inbox.Accept(this);

            ShowNextMessage();

            resumedFromSuspendFlag = false;
        }
        
        public void DeleteMessage(int id)
        {
            // Sends a one-id delete request, and the response is ignored.
            Root.Instance.Session.User.Actions.DeleteInboxMessages(new List<int>{ id }, delegate(DeleteInboxMessagesResponse resp)
            {

            });
        }

        /// <summary>
        /// The seen id only ever grows. With 7 stored, SaveMessageId(5) changes nothing, while
        /// SaveMessageId(9) saves and keeps 9.
        /// </summary>
        public void SaveMessageId(int id)
        {
            if (id > seenMessageId)
            {
                Root.Instance.DataSaver.Save(RCUiConfig.DataKey.SeenInboxMsg, id);
                seenMessageId = id;
            }
        }

        /// <summary>
        /// The next CheckInbox then treats Always shop offers as due again.
        /// </summary>
        public void ResumeFromSuspend()
        {
            resumedFromSuspendFlag = true;
        }

        private void ShowNextMessage()
        {
            // If messages wait while any window is open, showing is deferred to Update. With an
            // empty queue the checks go on so the window name can be cleared.
            if (messagesToShow.Count > 0 && Root.Instance.UiManager.WindowManager.GetWindowsCount() > 0)
            {
                postponeShow = true;
                return;
            }

            // During an active tutorial step, nothing is shown and nothing is postponed, so the
            // queue waits for the next CheckInbox or matching close event.
            Tut.Tutorial tutorial = Root.Instance.UiManager.Tutorial;
            if (tutorial != null)
            {
                if (!String.IsNullOrEmpty(tutorial.GetActualTutorialStep()))
                {
                    return;
                }
            }

            // The map is searched in the scene on each call. Messages are shown only while it
            // exists and is enabled.
            App.Map.Map map = FindObjectOfType<App.Map.Map>();
            if (map == null || !map.Enabled)
            {
                return;
            }

            if (messagesToShow.Count > 0)
            {
                if (map != null)
                {
                    // OpenVersusFlag is cleared before a message window opens.
                    map.OpenVersusFlag = false;
                }

                // Pop takes the message pushed last, so the last one visited is shown first.
                messagesToShow.Pop().Value();
            }
            else
            {
                // With an empty queue the name is cleared, so no later close event can match it.
                currentMsgWindowName = String.Empty;
            }
        }

        private void OnUiEvent(Event evt)
        {
            // Only the finished close of the tracked message window leads to the next message.
            if (evt.Type == Types.WindowCloseFinisihed && evt.Param.Equals(currentMsgWindowName))
            {
                ShowNextMessage();
            }
        }

        void Update()
        {
            // Polled every frame until every window is closed, then shows the next message once.
            if (postponeShow && messagesToShow.Count > 0 && Root.Instance.UiManager.WindowManager.GetWindowsCount() == 0)
            {
                postponeShow = false;
                ShowNextMessage();
            }
        }

        void OnDestroy()
        {
            // While the application is quitting the dispatcher is left alone; otherwise the
            // handler is removed from it.
            if (!Root.IsQuitting)
            {
                Root.Instance.UiManager.EventDispatcher.Unregister(OnUiEvent);
            }
        }
    }
}
