/*
 * Draws a summoner portrait from three layered parts (hair, hat and beard) and tints the head and
 * neck with a skin color. Refresh picks each part from the given options, falling back to the
 * body's defaults. It then loads that part's group asynchronously and applies the matching sprite
 * through SetImage. Because a hat can hide the hair and the loads finish in any order,
 * hairHiddenByHat carries that choice across callbacks. Init refreshes only player icons from the
 * session; other icons need a direct call to a public Refresh with their own options.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Lib.Ui.Evt;
using Event = Lib.Ui.Evt.Event;
using App.Vis;
using App.Usr.Data;
using UnityEngine.UI;
using Lib.Ui;

namespace App.Ui
{
    public class CustomSummonerIcon : MonoBehaviour
    {
        [SerializeField]
        private Image imgHair;

        [SerializeField]
        private Image imgHat;

        [SerializeField]
        private Image imgBeard;

        [SerializeField]
        private Image imgHead;

        [SerializeField]
        private Image imgNeck;

        /// <summary>
        /// SetSkinColor falls back to the first entry, so the list needs at least one color.
        /// </summary>
        [SerializeField]
        private SkinColorsDef colors;

        /// <summary>
        /// Each id is the option key, the default-custom key and the category name that SetImage
        /// matches.
        /// </summary>
        private string[] customIds = { "hair", "hat", "beard" };

        private bool hairHiddenByHat;

        public bool IsPlayerIcon { get; set; }

        /// <summary>
        /// For a non-player icon, this only stores the flag and draws nothing.
        /// </summary>
        public void Init(string bodyId, bool isPlayer)
        {
            IsPlayerIcon = isPlayer;

            if (IsPlayerIcon)
            {
                Refresh(bodyId);
            }
        }

        /// <summary>
        /// The user's sprite options keep each choice as an index; here it is read as its text.
        /// </summary>
        public void Refresh(string bodyId, Dictionary<string, int> options)
        {
            // A null option set stays null. Otherwise each index becomes its text, for example
            // {"hair": 3} becomes {"hair": "3"}.
            Refresh(bodyId, options == null ? null : options.ToDictionary(p => p.Key, p => p.Value.ToString()));
        }

        public void Refresh(string bodyId, Dictionary<string, string> options)
        {
            // Body defaults are used for any part the options leave missing or empty.
            Dictionary<string, string> bodyCustoms = UiHelper.GetDefaultCustoms(bodyId, !IsPlayerIcon);
            // A hat from an earlier refresh no longer hides the hair.
            hairHiddenByHat = false;

            for (int i = 0; i < customIds.Length; i++)
            {
                string visualId = string.Empty;
                string defaultVisualId = string.Empty;

                if (options != null && options.ContainsKey(customIds[i]))
                {
                    visualId = options[customIds[i]];
                }

                if (bodyCustoms.ContainsKey(customIds [i]))
                {
                    defaultVisualId = bodyCustoms[customIds[i]];
                }

                // An option wins only when it is non-empty. For example, hair "" with default "h1"
                // resolves to "h1".
                if (string.IsNullOrEmpty(visualId))
                {
                    visualId = defaultVisualId;
                }

                if (!string.IsNullOrEmpty(visualId))
                {        
                    // The part id is copied because the callback runs after the loop, when i has
                    // already moved on.
                    string category = customIds[i];

                    // The load is started on Root so it keeps running if this object is disabled.
                    // Callbacks may finish in any order.
                    Root.Instance.StartCoroutine(Root.Instance.AsyncFactory.LoadSummonerCustoms(customIds[i], (go) =>
                        {
                            if (go != null)
                            {
                                SummonerCustomGroup group = go.GetComponent<SummonerCustomGroup>();

                                // The chosen name is tried first, then the default name. If
                                // neither is in the group, the image keeps what it had.
                                SummonerCustomGroup.SummonerCustoms custom = group.Customs.Find(x => x.Name.Equals(visualId));

                                if (custom == null)
                                {
                                    custom = group.Customs.Find(x => x.Name.Equals(defaultVisualId));
                                }

                                if (custom != null)
                                {
                                    SetImage(category, custom);
                                }
                            }
                        }));
                }
                else
                {
                    // With neither a choice nor a default, the part is cleared at once.
                    SetImage(customIds[i], null);
                }
            }

            string colorId = string.Empty;

            // Skin color comes only from the options and has no body default. Missing, empty or
            // unknown ids all use the first color.
            if (options != null && options.ContainsKey("skin_color"))
            {
                colorId = options["skin_color"];
            }

            SetSkinColor(colorId);
        }

        private void Refresh(string bodyId)
        {
            Refresh(bodyId, Root.Instance.Session.User.Customization.SpriteOptions);
        }

        private void SetImage(string category, SummonerCustomGroup.SummonerCustoms customObject)
        {
            if (category.Equals("hair"))
            {
                if (customObject != null)
                {
                    // Hair loaded after a hiding hat stays disabled, while its sprite is still
                    // set.
                    imgHair.enabled = !hairHiddenByHat;
                    imgHair.sprite = customObject.Sprites[0];
                    imgHair.color = customObject.Color;
                    imgHair.SetNativeSize();
                    // The image is sized to the sprite and pivoted at the sprite's own pivot, then
                    // placed at the local origin. This lines up the sprite's pivot point with the
                    // image's position.
                    imgHair.rectTransform.pivot = CalculatePivot(customObject.Sprites[0]);
                    imgHair.transform.localPosition = Vector3.zero;
                }
                else
                {
                    imgHair.enabled = false;
                    imgHair.sprite = null;
                }
            }
            else if (category.Equals("hat"))
            {
                if (customObject != null)
                {
                    imgHat.enabled = true;
                    imgHat.sprite = customObject.Sprites[0];
                    imgHat.color = customObject.Color;
                    imgHat.SetNativeSize();
                    imgHat.rectTransform.pivot = CalculatePivot(customObject.Sprites[0]);
                    imgHat.transform.localPosition = Vector3.zero;

                    SummonerCustomGroup.ExtraParams hatShowHair = customObject.ExtraParams.Find(x => x.Id.Equals("ShowHair"));

                    // A hat can hide or show the hair. The choice is kept for a hair load that
                    // finishes after this.
                    hairHiddenByHat = hatShowHair != null && !hatShowHair.Value;

                    // When the hat has a ShowHair parameter, hair visibility follows it straight
                    // away. A hat without one leaves the hair as it is.
                    if (hatShowHair != null)
                    {
                        imgHair.enabled = hatShowHair.Value;
                    }
                }
                else
                {
                    imgHat.enabled = false;
                    imgHat.sprite = null;
                    // With no hat the hair is shown again when a hair sprite is set.
                    hairHiddenByHat = false;
                    // Hair reappears only if a hair sprite is already set.
                    imgHair.enabled = imgHair.sprite != null;
                }
            }
            else if (category.Equals("beard"))
            {
                if (customObject != null)
                {
                    imgBeard.enabled = true;
                    imgBeard.sprite = customObject.Sprites[0];
                    imgBeard.color = customObject.Color;
                    imgBeard.SetNativeSize();
                    imgBeard.rectTransform.pivot = CalculatePivot(customObject.Sprites[0]);
                    imgBeard.transform.localPosition = Vector3.zero;
                }
                else
                {
                    imgBeard.enabled = false;
                    imgBeard.sprite = null;
                }
            }
        }

        private void SetSkinColor(string colorId)
        {
            Color c;

            if (!string.IsNullOrEmpty(colorId))
            {
                SkinColorsDef.SkinColors color = colors.Colors.Find(x => x.Name.Equals(colorId));

                if (color != null)
                {
                    c = color.Color;
                }
                else
                {
                    c = colors.Colors[0].Color;
                }
            }
            else
            {
                c = colors.Colors[0].Color;
            }

            imgHead.color = c;
            imgNeck.color = c;
        }

        private Vector2 CalculatePivot(Sprite sprite) 
        {
            // Turns the sprite's pixel pivot into a 0–1 fraction of its rect. For example, pivot
            // (32, 16) in a 64×64 rect gives (0.5, 0.25).
            return new Vector2(sprite.pivot.x / sprite.rect.width, sprite.pivot.y / sprite.rect.height);
        }
    }
}
