/*
 * Displays a friend card. Init writes the name, id and level, hides the optional friend and
 * request-sent panels and the photo, then sets the buttons by card type. Mailbox cards show the
 * request button relabeled as accept. Social cards show it only for non-friends, hide refuse, and
 * switch to the sent state when a request is already out. SetPlayerPhoto later replaces the icon
 * with a downloaded photo.
 */
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;
using Lib.Ui.Comp;

namespace App.Ui
{
    public class FriendCardView : MonoBehaviour
    {
        [SerializeField]
        private Text lblFriendName;
        [SerializeField]
        private GameObject pnlFriendName;
        [SerializeField]
        private Text lblFriendId;
        [SerializeField]
        private Text lblVipContribution;
        [SerializeField]
        private Text lblFriendLevel;
        [SerializeField]
        private Text lblReuest;
        [SerializeField]
        private GameObject pnlActualFriend;
        [SerializeField]
        private GameObject pnlRequestSent;

        [SerializeField]
        private Image imgPlayerIcon;
        [SerializeField]
        private Image imgPlayerPhoto;

        public CButton BtnRequest;
        public CButton BtnRefuse;
        public CButton BtnFight;
        public CButton BtnChat;
        public CButton BtnVisitFriend;

        public void Init(App.Usr.Data.UserInfo friend, FriendCardParrentController.CardType type, bool isFriend, bool requestSent, UiContext context)
        {           
            // Falls back to the id when the name is null or empty; for example, an unnamed user
            // with id 42 shows "42".
            lblFriendName.text = !string.IsNullOrEmpty(friend.Name) ? friend.Name : friend.Id;
                        
            lblFriendId.text = "#" + friend.Id;
            lblFriendLevel.text = friend.LastKnownLevel.ToString();

            // pnlActualFriend and pnlRequestSent may be unassigned in some prefabs, so Init checks
            // them before use.
            if(pnlActualFriend != null)
            {
                pnlActualFriend.SetActive(false);
            }

            if(pnlRequestSent != null)
            {
                pnlRequestSent.SetActive(false);
            }

            if (type == FriendCardParrentController.CardType.MAILBOX)
            {
                BtnRequest.gameObject.SetActive(true);
                lblReuest.text = context.TextManager.GetText("STR_ACCEPT_REQUEST");
            }
            else if(type == FriendCardParrentController.CardType.SOCIAL)
            {
                // Centres the name row for friends, but only on prefabs that have the friend
                // panel.
                if(pnlActualFriend != null && isFriend)
                {
                    var hlg = pnlFriendName.GetComponent<HorizontalLayoutGroup>();                      
                    hlg.childAlignment = TextAnchor.MiddleCenter;
                }

                BtnRequest.gameObject.SetActive(!isFriend);

                // Runs after the request button's visibility is set, so a sent request hides that
                // button even for a non-friend.
                if(requestSent)
                {
                    SetRequestSent();
                }

                BtnRefuse.gameObject.SetActive(false);
            }

            imgPlayerPhoto.gameObject.SetActive(false);
        }

        public void SetRequestSent()
        {
            pnlRequestSent.SetActive(true);
            BtnRequest.gameObject.SetActive(false);
        }

        public void SetPlayerPhoto(Sprite photo)
        {
            imgPlayerIcon.gameObject.SetActive(false);
            imgPlayerPhoto.gameObject.SetActive(true);
            imgPlayerPhoto.sprite = photo;
        }
    }
}
