/*
 * Drives the inbox message dialog. Init takes a MessageParams bundle, fills the InboxMsgView with
 * the message text and button label, optionally shows a banner, and wires the OK, back and
 * full-screen closer clicks. The banner comes from the shared external texture cache when it is
 * there; otherwise it is downloaded by locale and then added to that cache. Confirming follows the
 * message URL, trying a deep link first and the browser as fallback, runs the optional confirm
 * callback and closes; going back runs the optional close callback and closes. Init relies on the
 * view cast done in Awake.
 */
using System;
using Lib.Ui;
using App.Ui;
using UnityEngine;

namespace App.Ui
{
  public class InboxMsgController : WindowController
  {
    public class MessageParams
    {
      public App.Usr.Data.Inbox.DefaultTextMessage Message;
      public Action OnConfirmClick;
      public Action OnCloseClick;
    }

    [SerializeField] private App.Res.LocalizedDataDownloader bannerDownloader;

    // Model
    private InboxMsgView messageView;
    private MessageParams msgParams;

    protected override void Awake()
    {
      base.Awake();

      // View is cast once here; if it is not an InboxMsgView, messageView is null and Init fails
      // on its first use.
      messageView = View as InboxMsgView;
    }

    public override void Init(object param)
    {
      // A param of any other type leaves msgParams null: text, banner and URL setup are skipped,
      // the buttons are still wired, and both click handlers then only close the window.
      msgParams = param as MessageParams;
      if (msgParams != null)
      {
        messageView.Initialize(msgParams.Message.Text, msgParams.Message.ButtonLabel, Context);

        bool isValidImage = !string.IsNullOrEmpty(msgParams.Message.Image);
        messageView.ImgBanner.gameObject.SetActive(isValidImage);
        if (isValidImage)
        {
          LoadBanner();
        }
        // With no URL the back button is hidden, so the only exits left are OK and the full-screen
        // closer.
        if (string.IsNullOrEmpty(msgParams.Message.Url))
        {
          messageView.BtnBack.gameObject.SetActive(false);
        }
      }

      messageView.BtnOK.onClick.AddListener(OnOkClick);

      messageView.BtnBack.BackKeyClick = true;
      messageView.BtnBack.InjectUiContext(Context);
      // Listeners are added, not replaced, so running Init twice on the same instance registers
      // each handler twice.
      messageView.BtnBack.onClick.AddListener(OnCloseClick);

      //Non spawnable windows don't have a close button
      FullScreenWindowCloser windowCloser = gameObject.GetComponentInChildren<FullScreenWindowCloser>();
      if (windowCloser != null)
      {
        // The closer goes through the OK path, so dismissing this way also follows the URL and
        // fires OnConfirmClick rather than OnCloseClick.
        windowCloser.OnClick = () => OnOkClick();
      }
    }

    private void OnOkClick()
    {
      if (msgParams != null)
      {
        // LinkTo is tried first; only when it returns false is the URL handed to the platform
        // through Application.OpenURL.
        if (!string.IsNullOrEmpty(msgParams.Message.Url) && !Root.Instance.DeepLinker.LinkTo(msgParams.Message.Url))
        {
          UnityEngine.Application.OpenURL(msgParams.Message.Url);
        }

        if (msgParams.OnConfirmClick != null)
        {
          msgParams.OnConfirmClick();
        }
      }

      // The window closes after the confirm callback, so that callback runs while the window is
      // still open.
      Context.WindowManager.CloseWindow(Name);
    }

    private void OnCloseClick()
    {
      if(msgParams != null && msgParams.OnCloseClick != null)
      {
        msgParams.OnCloseClick();
      }
      Context.WindowManager.CloseWindow(Name);
    }

    #region Loaders
    private void LoadBanner()
    {
      //Disable the image while its being loaded to page load avoid shifting
      messageView.ImgBanner.enabled = false;

      // The downloader's base URL is reset to the remote data root on every banner load.
      bannerDownloader.Url = Res.Ab.AssetBundleConfig.RemoteDataUrl;

      // The message's Image value is both the cache key and the file name under the "Messages/"
      // remote folder.
      Texture2D tx = Root.Instance.Res.ExTextureLoader.GetTexture(msgParams.Message.Image);
      if (tx != null)
      {
        SetImage(tx);
      }
      else
      {
        string locale = Root.Instance.DataSaver.GetString(RCUiConfig.DataKey.Locale);
        // The download is a coroutine owned by this component, so if the object is destroyed or
        // deactivated first it stops and neither callback runs.
        StartCoroutine(bannerDownloader.Download<Texture2D>("Messages/" + msgParams.Message.Image, locale, OnOfferImageLoaded, OnOfferImageFailed));
      }
    }

    private void SetImage(Texture2D texture)
    {
      // The rect covers the whole texture, and a Vector2.zero pivot puts the sprite's pivot at its
      // bottom-left corner.
      messageView.ImgBanner.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
      messageView.ImgBanner.enabled = true;
    }

    private void OnOfferImageLoaded(Texture2D texture)
    {
      Lib.Res.ExternTextureManager.CacheTextureData textureData = new Lib.Res.ExternTextureManager.CacheTextureData();
      textureData.Timestamp = TimeUtils.UnixTimeNow();
      textureData.FileName = msgParams.Message.Image;
      textureData.Texture = texture;
      // The texture is cached with the current Unix time under the same key, so a later open of
      // the same message takes the cache branch in LoadBanner.
      Root.Instance.Res.ExTextureLoader.AddTexture(msgParams.Message.Image, textureData, true);

      SetImage(texture);
    }

    private void OnOfferImageFailed(string error)
    {
      // A failed banner download closes the whole message window instead of showing it without the
      // image.
      Context.WindowManager.CloseWindow(Name);
    }
    #endregion

  }
}
