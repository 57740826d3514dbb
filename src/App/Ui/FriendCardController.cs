/*
 * Fills a friend card's view from a user record. When the user has a profile photo URL, it
 * downloads the image asynchronously and swaps it in for the default icon. Request-sent changes
 * are passed straight to the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lib.Ui;
using Lib.Ui.Comp;
using App.Usr.Data;

namespace App.Ui
{
    public class FriendCardController : Controller
    {        
        public FriendCardView View { get; private set; }
       
        protected override void Awake()
        {
            base.Awake();
            // The view must sit on the same GameObject. Init and the photo callback both use it,
            // so Awake has to run before Init.
            View = GetComponent<FriendCardView>();
        }

        public void Init(UserInfo friend, FriendCardParrentController.CardType type, bool isFriend, bool requestSent)
        {
            View.Init(friend, type, isFriend, requestSent, Context);
            
            if (friend.Customization.ProfilePhotoUrl != null)
            {
                StartCoroutine(LoadProfilePhoto(friend.Customization.ProfilePhotoUrl));
            }
        }

        System.Collections.IEnumerator LoadProfilePhoto(string profilePhotoUrl)
        {
            WWW www = new WWW(profilePhotoUrl);
            yield return www;

            Texture2D texture = www.texture;
            View.SetPlayerPhoto(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero));
        }

        public void SetRequestSent()
        {
            View.SetRequestSent();
        }
    }
}
