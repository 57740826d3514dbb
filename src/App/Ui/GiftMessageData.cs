/*
 * Shows a gift banner and its title and subtitle. Init takes the texture from the external texture
 * cache if present, otherwise downloads it for the given language, caches it with the current time
 * and shows it. The owner's loaded callback runs only once the image is set, and the failed
 * callback runs when the download fails.
 */
using System;
using Lib.Ui;
using App.Res;
using App.Res.Ab;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class GiftMessageData : MonoBehaviour
    {
        [SerializeField]
        LocalizedDataDownloader bannerDownloader = null;

        [SerializeField]
        Image imgBanner = null;
        [SerializeField]
        TextMeshProUGUI lblTitle = null;
        [SerializeField]
        TextMeshProUGUI lblSubTitle = null;

        Action onLodingFinished = null;
        Action onLodingFailed = null;

        string imageName = string.Empty;

        public void Init(string path, string imgName, string language, Action onLoaded, Action onFailed)
        {
            imageName = imgName;
            onLodingFinished = onLoaded;
            onLodingFailed = onFailed;

            // The downloader's base URL comes from the asset bundle config.
            bannerDownloader.Url = AssetBundleConfig.RemoteDataUrl;

            // The cache is keyed by image name alone, without path or language.
            Texture2D cachedTexture = Root.Instance.Res.ExTextureLoader.GetTexture(imgName);
            if (cachedTexture != null)
            {
                SetImage(cachedTexture);
            }
            else
            {
                StartCoroutine(bannerDownloader.Download<Texture2D>(path + imgName, language, OnOfferImageLoaded, OnOfferImageFailed));
            }
        }

        public void SetTexts(string localizedTitle, string localizedSubtitle, UiContext context)
        {
            // Each label is turned on only when its key is set and the label is assigned.
            if (!string.IsNullOrEmpty(localizedTitle) && lblTitle != null)
            {
                lblTitle.gameObject.SetActive(true);
                lblTitle.text = context.TextManager.GetText(localizedTitle);
            }
            if (!string.IsNullOrEmpty(localizedSubtitle) && lblSubTitle != null)
            {
                lblSubTitle.gameObject.SetActive(true);
                lblSubTitle.text = context.TextManager.GetText(localizedSubtitle);
            }
        }

        void SetImage(Texture2D texture)
        {
            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            imgBanner.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            imgBanner.gameObject.SetActive(true);

            if (onLodingFinished != null)
            {
                onLodingFinished.Invoke();
            }
        }

        void OnOfferImageLoaded(Texture2D texture)
        {
            // The timestamp records when this texture was added to the cache.
            Lib.Res.ExternTextureManager.CacheTextureData cacheTexture = new Lib.Res.ExternTextureManager.CacheTextureData()
            {
                Timestamp = TimeUtils.UnixTimeNow(),
                FileName = imageName,
                Texture = texture
            };
            Root.Instance.Res.ExTextureLoader.AddTexture(imageName, cacheTexture);

            SetImage(texture);
        }

        void OnOfferImageFailed(string error)
        {
            if (onLodingFailed != null)
            {
                onLodingFailed.Invoke();
            }
        }
    }
}
