using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using Lib.Ui.Comp;
using Lib.Anal;
using App.Usr.Data;
using Lib.Ui;

namespace App.Ui
{
    /// <summary>
    /// One row of a league's leaderboard. Instances are recycled, so Init and Reset must undo each
    /// other's event subscriptions and visual state.
    /// </summary>
    public class LeaderboardItem : LeagueItem
    {
        [SerializeField]
        private Animator animator = null;

        [SerializeField]
        private TextMeshProUGUI position = null;

        [SerializeField]
        private TextMeshProUGUI playerName = null;

        [SerializeField]
        private TextMeshProUGUI trophies = null;

        [SerializeField]
        private Image positionImage = null;

        [SerializeField]
        private Image rowImage = null;

        [SerializeField]
        private Image profile = null;

        [SerializeField]
        private List<Sprite> positonsSprites = null;

        [SerializeField]
        private List<Color> bgColors = null;

        [SerializeField]
        private Color playerColor;

        [SerializeField]
        private CButton button = null;

        [SerializeField]
        private GameObject arrow = null;

        [SerializeField]
        private TextMeshProUGUI moveUp = null;

        [SerializeField]
        private Image league = null;

        [SerializeField]
        private GameObject pnlSummonerPortrait = null;

        /// <summary>
        /// Last record passed to Init; ShowDetail uses its Key to fetch the user details.
        /// </summary>
        private App.Net.Api.GetLeaderboardResponse.Record rec;
        private bool isPlayer;
        private Texture2D loadedTexture;

        /// <summary>
        /// Returns a reference to the Record instance contained in this item. This is mostly to modify details
        /// of the item during some circonstances.
        /// // Record.Customization is used to check whether or not the current user uses a social profile picture
        /// to decide wether to use the generic summonner or the social one.
        /// </summary>
        public App.Net.Api.GetLeaderboardResponse.Record Record
        {
            get
            {
                return rec;
            }
        }

        /// <summary>
        /// Item initialization with record (normal players rows in the leadeboard).
        /// </summary>
        /// <param name="rec">Record.</param>
        public void Init(App.Net.Api.GetLeaderboardResponse.Record rec)
        {
            this.Id = rec.Id;
            this.rec = rec;
            this.name = rec.Id;

            // Only the row whose Id matches the session user is the player row; it alone follows
            // live customization changes.
            this.isPlayer = rec.Id.Equals(Root.Instance.Session.User.Id);

            if (isPlayer)
            {
                // The server record may hold stale customization for the player, so the local
                // session copy replaces it before the photo is chosen.
                rec.Customization = Root.Instance.Session.User.Customization;
                // Removed again in Reset; a recycled row that skips Reset would keep updating the
                // photo for someone else.
                Root.Instance.Session.User.Events.OnVisualChanged += OnVisualChanged;
            }

            // An empty or null nick falls back to the raw Id so the row never shows a blank name.
            SetName(string.IsNullOrEmpty(rec.Nick) ? rec.Id : rec.Nick);
            this.trophies.text = rec.Trophies.ToString();
            this.Trophies = rec.Trophies;

            InitProfilePhoto(rec.Customization);

            // Listeners are cleared first because recycled rows would otherwise open details once
            // per earlier Init.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(ShowDetail);

            SetMoveUpArrow(false, 0);
        }

        public void SetIndex(int index, bool useColor)
        {
            // Only the first positonsSprites.Count ranks get a medal sprite; lower rows hide the
            // image, and top rows show it again when a recycled row is reused.
            if (index < positonsSprites.Count)
            {
                positionImage.enabled = true;
                positionImage.sprite = positonsSprites[index];
            }
            else
            {
                positionImage.enabled = false;
            }

            if (useColor)
            {
                // Alternates the two row colors by parity, e.g. index 3 takes bgColors[1]; the
                // list needs at least two entries.
                rowImage.color = bgColors[index % 2];
            }

            // Index is zero-based, so index 0 shows "1".
            this.position.text = "" + (index + 1);
        }

        public void SetName(string name)
        {
            playerName.text = name;
        }

        public void SetAsPlayer()
        {
            rowImage.color = playerColor;
        }

        public void SetMoveUpArrow(bool visible, int value)
        {
            if (visible)
            {
                arrow.SetActive(true);
                moveUp.enabled = true;
                // Shows the number of places gained, e.g. value 4 gives "+4".
                moveUp.text = string.Format("+{0}", value);
            }
            else
            {
                arrow.SetActive(false);
                moveUp.enabled = false;
            }
        }

        public void SetButtonAction(System.Action action)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => action.Invoke());
        }

        public void PlayAppearAnim()
        {
            animator.SetTrigger("play");
        }

        // summoner portrait or social profile picture for normal players.
        private void InitFromCustomization(string url)
        {
            pnlSummonerPortrait.SetActive(false);
            // profile.name holds the url of the last loaded image, so the same url reuses the
            // sprite instead of downloading again.
            if (profile.sprite != null && profile.name.Equals(url))
            {
                profile.enabled = true;
            }
            else
            {
                // For normal players, load the url. (The player uses his social profile picture.)
                StartCoroutine(LoadProfileImage(url));
            }
        }

        // Display the summoner portrait, either from latest imported portrait or from user portrait definition.
        private void InitSummonerPortrait(CustomizationConfig customCfg)
        {
            // For normal players, load the local resource since the player does not use his social profile picture.
            profile.enabled = false;

            pnlSummonerPortrait.SetActive(true);

            if (pnlSummonerPortrait.transform.childCount > 0)
            {
                // Trick: Do not recreate the portrait unless changed.
                // name cannot be checked directly because it changes after the portrait is built.
                // (uses prefab name + (unique id)).
                if (! (pnlSummonerPortrait.transform.GetChild(0).name.Equals(customCfg.BodyId))) 
                {
                    // Destroys backwards so child indices stay valid while removing.
                    for (int i=pnlSummonerPortrait.transform.childCount-1;i>=0;--i)
                    {
                        UnityEngine.Object.DestroyImmediate(pnlSummonerPortrait.transform.GetChild(i).gameObject);
                    }
                    CreateSummonerIcon(customCfg);
                }
                else
                {
                    CustomSummonerIcon csi = pnlSummonerPortrait.transform.GetChild(0).GetComponentInChildren<CustomSummonerIcon>(true);
                    if (csi != null)
                    {
                        csi.IsPlayerIcon = isPlayer;
                        csi.Refresh(customCfg.BodyId, customCfg.SpriteOptions);
                    }
                }
            }
            else
            {
                CreateSummonerIcon(customCfg);
            }
        }

        private void CreateSummonerIcon(CustomizationConfig customCfg)
        {
            // Portrait creation is asynchronous; the icon setup runs only once the portrait object
            // exists.
            Root.Instance.AsyncFactory.Ui.CreateSummonerPortrait(pnlSummonerPortrait.transform, false, customCfg.BodyId, (portraitGo) =>
            {
                CustomSummonerIcon csi = portraitGo.GetComponentInChildren<CustomSummonerIcon>(true);
                if (csi != null)
                {
                    csi.IsPlayerIcon = isPlayer;
                    csi.Refresh(customCfg.BodyId, customCfg.SpriteOptions);
                }
            });
        }

        /// <summary>
        /// Inits the profile photo.
        /// The profile photo is loaded either from url (if not empty) or from a generic sprite resource.
        /// </summary>
        /// <param name="customCfg">Customization.</param>
        private void InitProfilePhoto(CustomizationConfig customCfg)
        {
            // For normal players, load the url
            // Only the player is allowed to remove the social profile picture in leaderboards.
            if (customCfg != null
                && !string.IsNullOrEmpty(customCfg.ProfilePhotoUrl)
                && !(isPlayer && ! Root.Instance.DataSaver.GetBool(OptionsDefs.Options.UseFacebookPhoto)))
            {
                InitFromCustomization(customCfg.ProfilePhotoUrl);
            }
            else if (customCfg != null)
            {
                InitSummonerPortrait(customCfg);
            }
            else
            {
                // Without customization there is no portrait to build, so both visuals are hidden.
                profile.enabled = false;
                pnlSummonerPortrait.SetActive(false);
            }
        }

        private IEnumerator LoadProfileImage(string url)
        {
            WWW www = new WWW(url);
            yield return www;
            Texture2D tex = www.texture;
            www.Dispose();

            // Only a successful download replaces the sprite; on failure the previous state stays.
            if (tex != null)
            {
                profile.enabled = true;
                if (loadedTexture != null)
                {
                    Destroy(loadedTexture);
                }
                loadedTexture = tex;
                // Sprite covers the whole texture with its pivot at the bottom-left corner.
                profile.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                // Records the url so InitFromCustomization can skip reloading it.
                profile.name = url;
            }
        }

        private void ShowDetail()
        {
            UiManager ui = Root.Instance.UiManager;
            ui.ShowNetActionLoading();

            // The loading indicator is hidden only in this callback, so it stays up until a
            // response arrives.
            Root.Instance.Session.User.Actions.GetUserDetails(rec.Id, (res) =>
            {
                ui.WindowManager.OpenWindow(RCUiConfig.Window.UserDetailsWindow, new UserDetailsWindowController.Params
                {
                    Info = res.Info
                });

                Root.Instance.UiManager.HideNetActionLoading();
            });
        }

        /// <summary>
        /// Resets the instance (for item recycling).
        /// </summary>
        public override void Reset()
        {
            profile.enabled = false;
            if (league != null)
            {
                league.enabled = false;
            }

            // During quit Root may already be torn down, so unsubscribing is skipped then.
            if (!Root.IsQuitting && isPlayer)
            {
                Root.Instance.Session.User.Events.OnVisualChanged -= OnVisualChanged;
            }
        }

        /// <summary>
        /// The callback function to update the profile photo when the dedicated
        /// event is received.
        /// </summary>
        private void OnVisualChanged()
        {
            InitProfilePhoto(Root.Instance.Session.User.Customization);
        }

        public void SetLeagueImage(Sprite sprite)
        {
            if (league != null)
            {
                league.enabled = true;
                league.sprite = sprite;
            }
        }
    }
}
