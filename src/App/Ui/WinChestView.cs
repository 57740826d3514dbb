/*
 * Presents the chest-reward window. The caller first hides everything with Initialize, then places
 * the chest object and the reward icons under their panels, then toggles the tap hint, OK button,
 * title and resource panels as the reveal goes on. Initialize puts the remaining-cards and
 * reward-icon canvases 100 sorting orders above this window's canvas, while AddChest puts the
 * chest at +10, so the icons and the count draw over the chest. PlayChestOpen depends on AddChest
 * having stored the chest first. The subtitle, profile and league members are null-checked and
 * skipped when unassigned.
 */
namespace App.Ui {
    using Lib.Ui;
    using Lib.Ui.Comp;
    using UnityEngine;
    using UnityEngine.UI;

    public class WinChestView : Window {
        [SerializeField]
        RectTransform pnlRewardIcons;
        [SerializeField]
        Text lblTapToOpen;
        [SerializeField]
        Text lblLevel;
        [SerializeField]
        Text lblTitle;
        [SerializeField]
        Text lblSubTitle;
        [SerializeField]
        Text lblRemainingCards;
        [SerializeField]
        Text lblCoins;
        [SerializeField]
        Text lblGems;
        [SerializeField]
        Text lblXp;
        [SerializeField]
        Text lblTrophy;
        [SerializeField]
        RectTransform pnlChestParent;
        [SerializeField]
        GameObject pnlProfile;
        [SerializeField]
        GameObject pnlLeague;
        [SerializeField]
        Image imgSummonerPortrait;
        [SerializeField]
        Image imgFcbIcon; // for now hidden in play(?) mode
        [SerializeField]
        Image imgLeagueIcon;

        public CButton BtnChest;
        public CButton BtnOK;
        public GameObject PnlCoins;
        public GameObject PnlGems;
        public GameObject PnlXP;
        public GameObject PnlTrophy;
        GameObject rewardChest;

        /// <summary>
        /// Hides imgFcbIcon at startup when it is assigned; SetPlayerPhoto is what turns it on
        /// again.
        /// </summary>
        protected override void Awake() {
            if (imgFcbIcon != null) {
                imgFcbIcon.gameObject.SetActive(false);
            }
        }

        public override void Init(object param) {
            base.Init(param);
            // Zeroing both offsets makes the rect fill exactly the area its anchors span in the
            // parent.
            var rt = gameObject.GetComponent<RectTransform>();
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
        }

        /// <summary>
        /// Resets the view to a hidden state before a reveal: the OK button, the tap hint and all
        /// four resource panels are switched off.
        /// </summary>
        public void Initialize() {
            BtnOK.gameObject.SetActive(false);
            lblTapToOpen.gameObject.SetActive(false);
            PnlCoins.SetActive(false);
            PnlGems.SetActive(false);
            PnlXP.SetActive(false);
            PnlTrophy.SetActive(false);

            // Example: a window canvas order of 5 gives 105 for the card-count and reward-icon
            // canvases, above the chest at 5 + 10 = 15 from AddChest. A Canvas is required on this
            // object, on the count label's parent and on pnlRewardIcons.
            var orderIn = GetComponent<Canvas>().sortingOrder + 100;
            lblRemainingCards.transform.parent.gameObject.GetComponent<Canvas>().sortingOrder = orderIn;
            // The count panel stays hidden until SetRemainingCards receives a positive count.
            lblRemainingCards.transform.parent.gameObject.SetActive(false);
            pnlRewardIcons.GetComponent<Canvas>().sortingOrder = orderIn;
        }

        /// <summary>
        /// Stores the chest for PlayChestOpen and reparents it under pnlChestParent at unit scale
        /// and the local origin.
        /// </summary>
        public void AddChest(GameObject item) {
            rewardChest = item;
            var chestTransform = rewardChest.transform;
            chestTransform.SetParent(pnlChestParent);
            chestTransform.localScale = Vector3.one;
            chestTransform.localPosition = Vector3.zero;
            // Puts the chest on the UI layer and sorting layer so it renders with this window; the
            // +10 keeps it above the window but below the +100 canvases set in Initialize.
            var layer = LayerMask.NameToLayer("UI");
            Layers.SetLayer(rewardChest, layer);
            Layers.SetSortingLayer(rewardChest, "UI", GetComponent<Canvas>().sortingOrder + 10);
        }

        /// <summary>
        /// Each reward icon is parented to pnlRewardIcons at unit scale and the panel's local
        /// origin.
        /// </summary>
        public void AddChestItem(GameObject item) {
            var rect = item.GetComponent<RectTransform>();
            rect.SetParent(pnlRewardIcons);
            rect.localScale = Vector3.one;
            rect.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Fires the ChestOpen trigger on the stored chest's Animator, so AddChest must have run
        /// and the chest must carry an Animator.
        /// </summary>
        public void PlayChestOpen() {
            rewardChest.GetComponent<Animator>().SetTrigger("ChestOpen");
        }

        /// <summary>
        /// The OK button and the tap hint are mutually exclusive: showing OK hides the hint and the
        /// chest button, and hiding OK shows them.
        /// </summary>
        public void ShowOkBtn(bool state) {
            BtnOK.gameObject.SetActive(state);
            ShowTapHint(!state);
        }

        public void ShowTapHint(bool state) {
            lblTapToOpen.gameObject.SetActive(state);
            // The chest button's interactable flag and visibility follow the hint, so the chest
            // can be tapped only while the hint is shown.
            BtnChest.interactable = state;
            BtnChest.gameObject.SetActive(state);
        }

        public void ShowTitle(bool state) {
            lblTitle.gameObject.SetActive(state);
            if (lblSubTitle != null) {
                lblSubTitle.gameObject.SetActive(state);
            }
        }

        public void SetSubTitle(string subtitle) {
            if (lblSubTitle != null) {
                lblSubTitle.text = subtitle;
            }
        }

        public void SetLevel(string level) {
            lblLevel.text = level;
        }

        public void SetPlayerPhoto(Sprite photo) {
            imgSummonerPortrait.gameObject.SetActive(false);
            imgFcbIcon.gameObject.SetActive(true);
            imgFcbIcon.sprite = photo;
        }

        public void SetRemainingCards(int count) {
            // A zero or negative count hides the whole count panel; the text is still updated
            // either way.
            lblRemainingCards.transform.parent.gameObject.SetActive(count > 0);
            lblRemainingCards.text = count.ToString();
        }

        /// <summary>
        /// A zero amount hides the parent of that resource's panel, not the panel itself; nonzero
        /// amounts leave the parent as it was. Every label gets its value, zeros included.
        /// </summary>
        public void SetResourcesReward(int sc, int hc, int xp, int trophy) {
            if (sc == 0) {
                PnlCoins.transform.parent.gameObject.SetActive(false);
            }
            if (hc == 0) {
                PnlGems.transform.parent.gameObject.SetActive(false);
            }
            if (xp == 0) {
                PnlXP.transform.parent.gameObject.SetActive(false);
            }
            if (trophy == 0) {
                PnlTrophy.transform.parent.gameObject.SetActive(false);
            }

            lblCoins.text = sc.ToString();
            lblGems.text = hc.ToString();
            lblXp.text = xp.ToString();
            lblTrophy.text = trophy.ToString();
        }

        public void HideProfile() {
            if (pnlProfile != null) {
                pnlProfile.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the league panel and requests the icon for leagueId asynchronously; the callback
        /// assigns the sprite once it arrives. Nothing happens when pnlLeague is unassigned.
        /// </summary>
        public void SetLeagueIcon(string leagueId) {
            if (pnlLeague != null) {
                pnlLeague.SetActive(true);
                Root.Instance.AsyncFactory.Ui.GetPvpLeagueIcon(
                    leagueId
                    , spr => imgLeagueIcon.sprite = spr
                    , imgLeagueIcon
                    );
            }
        }
    }
}
