/*
 * Represents one friend entry in a list panel. Init packs the friend, the flags and the button
 * callbacks into a FriendCardData stored as the item's data, which the dynamic content later uses
 * to build the visible card. SetRequestSent updates that stored data and, when the card currently
 * exists, the card itself. Because of this, the sent state survives the card being released and
 * rebuilt.
 */
using UnityEngine;
using Lib.Ui;
using Lib.Ui.Comp;
using App.Usr.Data;

namespace App.Ui
{
    public class FriendCardParrentController : PanelItem
    {
        public enum CardType : int
        {
            SOCIAL = 0,
            MAILBOX
        }
        
        public UserInfo Friend { get; private set; }
        /// <summary>
        /// Both accessors cast data, so they only work after Init has stored a FriendCardData.
        /// </summary>
        public bool IsFriend() { return ((FriendCardData)data).IsFriend;}
        public bool IsRequestSent() { return ((FriendCardData)data).RequestSent; }

        private FriendCardDynamicCntr friendCardDynCntr;
        public int InboxMsgId { get; set; }

        public class FriendCardData
        {
            public UserInfo Friend;
            public bool IsFriend;
            public bool RequestSent;
            public System.Action<FriendCardParrentController> Request;
            public System.Action<FriendCardParrentController> Refuse;
            public System.Action<FriendCardParrentController> Visit;
            public System.Action<FriendCardParrentController> Fight;
            public System.Action<FriendCardParrentController> Chat;
            public UiContext Context;
            public CardType Type;
        }
        
        public void Init(CardType type, UserInfo friend, bool isUserFriend = false, bool requestSent = false, 
                         System.Action<FriendCardParrentController> request = null, 
                         System.Action<FriendCardParrentController> refuse = null,
                         System.Action<FriendCardParrentController> visit = null, 
                         System.Action<FriendCardParrentController> fight = null,
                         System.Action<FriendCardParrentController> chat = null)
        {
            // Taken from the item's dynamic content; it is null if that content is not a
            // FriendCardDynamicCntr.
            friendCardDynCntr = dynamicContent as FriendCardDynamicCntr;
            
            Friend = friend;
            data = new FriendCardData()
            {
                Request = request,
                Refuse = refuse,
                IsFriend = isUserFriend,
                RequestSent = requestSent,
                Visit = visit,
                Fight = fight,
                Chat = chat,
                Context = Context,
                Friend = Friend,
                Type = type
            };
        }

        public void SetRequestSent()
        {
            (data as FriendCardData).RequestSent = true;
            // FriendCardCntr is null while the card is not loaded. The updated data still makes
            // the next card built show the sent state.
            if (friendCardDynCntr.FriendCardCntr != null)
            {
                friendCardDynCntr.FriendCardCntr.SetRequestSent();
            }
        }
    }
}
