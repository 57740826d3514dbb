/*
 * Builds the visible friend card for a list slot when the slot loads. It instantiates the card
 * prefab once, injects the UI context and initializes the card from the FriendCardData it is
 * given. It then wires the card's buttons to the callbacks in that data and stretches the card to
 * fill the slot. Each callback receives the FriendCardParrentController found above the slot, so
 * the handler knows which list item was pressed. OnRelease drops the controller reference, so the
 * parent stops forwarding updates to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lib.Ui;
using App.Usr.Data;

namespace App.Ui
{
    public class FriendCardDynamicCntr : PanelDynamicContent
    {      
        [SerializeField]
        private GameObject friendCardRes;

        public FriendCardController FriendCardCntr { get; private set; }

        protected override IEnumerator LoadCoroutine(object data)
        {
            // A slot that already has a child keeps its existing card, so repeated loads do not
            // stack duplicate cards.
            if (transform.childCount == 0)
            {
                // data is expected to be the FriendCardData built by
                // FriendCardParrentController.Init.
                FriendCardParrentController.FriendCardData friendData = data as FriendCardParrentController.FriendCardData;

                GameObject friendItem = Instantiate(friendCardRes);
                friendItem.name = "FriendCard_" + friendData.Friend.Id;
                FriendCardCntr = friendItem.GetComponent<FriendCardController>();
                // Context is injected before Init because the card's Init passes Context on to the
                // view for text lookups.
                FriendCardCntr.InjectUiContext(friendData.Context);
                FriendCardCntr.Init(friendData.Friend, friendData.Type, friendData.IsFriend, friendData.RequestSent);
                SetButtons(friendData);

                RectTransform itemRT = FriendCardCntr.GetComponent<RectTransform>();
                itemRT.SetParent(transform);
                itemRT.localScale = Vector3.one;
                // Zero offsets make the card fill its parent slot's anchored area exactly.
                itemRT.offsetMin = Vector2.zero;
                itemRT.offsetMax = Vector2.zero;                
            }

            yield return 0;
        }

        protected override void OnRelease()
        {
            FriendCardCntr = null;
        }

        public void SetButtons(FriendCardParrentController.FriendCardData friendData)
        {         
            // Looked up once here and captured by every listener, so each handler can act on the
            // list item that owns this card.
            FriendCardParrentController parrentCntr = transform.GetComponentInParent<FriendCardParrentController>();
            
            if(friendData.Chat != null)
            {
                FriendCardCntr.View.BtnChat.SetName("BtnChat_" + friendData.Friend.Id);
                FriendCardCntr.View.BtnChat.onClick.RemoveAllListeners();
                FriendCardCntr.View.BtnChat.onClick.AddListener(() => {
                    friendData.Chat(parrentCntr);
                });
            }

            if(friendData.Fight != null)
            {
                FriendCardCntr.View.BtnFight.SetName("BtnFight_" + friendData.Friend.Id);
                FriendCardCntr.View.BtnFight.onClick.RemoveAllListeners();
                FriendCardCntr.View.BtnFight.onClick.AddListener(() => {
                    friendData.Fight(parrentCntr);
                });
            }

            if(friendData.Request != null)
            {
                FriendCardCntr.View.BtnRequest.SetName("BtnRequest_" + friendData.Friend.Id);
                FriendCardCntr.View.BtnRequest.onClick.RemoveAllListeners();
                FriendCardCntr.View.BtnRequest.onClick.AddListener(() => {
                    friendData.Request(parrentCntr);
                });
            }
            
            // Refuse is the only button shown or hidden here. The other buttons keep the
            // visibility that FriendCardView.Init gave them.
            if(friendData.Refuse != null)
            {
                FriendCardCntr.View.BtnRefuse.gameObject.SetActive(true);
                FriendCardCntr.View.BtnRefuse.SetName("BtnRefuse_" + friendData.Friend.Id);
                FriendCardCntr.View.BtnRefuse.onClick.RemoveAllListeners();
                FriendCardCntr.View.BtnRefuse.onClick.AddListener(() => {
                    friendData.Refuse(parrentCntr);
                });
            }
            else
            {
                FriendCardCntr.View.BtnRefuse.gameObject.SetActive(false);
            }
            
        }
    }
}
