/*
 * Sets up the profile window in one call. It initializes the view from the UI context and wires
 * the promo code, name change and back buttons to the window manager. It also starts a coroutine
 * on the profile controller that creates the user's body character and places it in the view's
 * sprite slot.
 */
using Lib.Ui;
using App.Net.Api;
using App.Usr;
using UnityEngine;
using Res = Lib.Res;
using Vis = App.Vis;

namespace App.Ui
{
    public class ProfileContentLoader
    {
        public void Load(ProfileController profile, Lib.Res.IResourceManager res)
        {
            var context = Root.Instance.UiManager.Context;

            // init view
            profile.ProfileView.Init(context);

            // promo
            profile.ProfileView.BtnPromoCode.onClick.AddListener(() => { context.WindowManager.OpenWindow("PromoCodeWindow"); });
            profile.ProfileView.BtnChangeName.onClick.AddListener(() => { context.WindowManager.OpenWindow("PlayerNameWindow"); });

            var card = new App.Usr.Data.CardInfo();
            card.DefinitionId = context.User.Customization.BodyId;

            profile.StartCoroutine(Root.Instance.AsyncFactory.CreateCharacter(card.DefinitionId, (charGo) => {
                var wndow = profile.ProfileView.GetComponent<Canvas>();
                var sortingOrder = wndow.sortingOrder;
                // The character is drawn 60 sorting orders above the window's canvas, on layer UI2
                // when the window manager uses blurring and UI otherwise. A click on it goes to
                // OnHeroVisualClick.
                var sortingLayerName = Root.Instance.UiManager.WindowManager.UseBlurring ? "UI2" : "UI";
                profile.ProfileView.SprCharacter.InsertSprite(charGo, true, sortingOrder + 60, sortingLayerName);
                profile.ProfileView.SprCharacter.OnSpriteClick = profile.OnHeroVisualClick;
            }));

            #region BUTTON_INIT

            // The back button also responds to the back key and closes this window by its name.
            profile.ProfileView.BtnBack.BackKeyClick = true;
            profile.ProfileView.BtnBack.InjectUiContext(context);
            profile.ProfileView.BtnBack.onClick.AddListener(() => { context.WindowManager.CloseWindow(profile.Name); });

            #endregion
        }

    }
}
