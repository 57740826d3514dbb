/*
 * Shows one invite reward tier: title, coin, gem, chest and card panels, plus a claimed mark and a
 * glow for the current tier. Init resets the claimed mark and glow, then turns on only the panels
 * with a value: coins or gems above zero, a chest id found in the user's chests, or a single card
 * entry. The slot index given to Init picks which shop icon the coin and gem panels load. The card
 * shown in the card panel is a display-only card controller that this view creates and destroys in
 * OnDestroy.
 */
using App.Db;
using App.Usr.Data;
using Lib.Res;
using Lib.Ui;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class FacebookInviteRewardView : MonoBehaviour
    {
        [SerializeField]
        GameObject pnlGemsReward;
        [SerializeField]
        TextMeshProUGUI lblGemsCount;

        [SerializeField]
        GameObject pnlCoinsReward;
        [SerializeField]
        TextMeshProUGUI lblCoinsCount;

        [SerializeField]
        GameObject pnlChestReward;
        [SerializeField]
        Image ImgChestIcon;

        [SerializeField]
        Image ImgGemIcon;

        [SerializeField]
        Image ImgCoinIcon;
        /// <summary>
        /// Shop icon names picked by rewardIndex, so the slot index must be within each array.
        /// </summary>
        string[] gemRewardNames = { "shop_gems_bag", "shop_gems_safe" };
        string[] coinRewardNames = { "shop_coins_pack", "shop_coins_safe" };

        [SerializeField]
        GameObject pnlCardReward;
        [SerializeField]
        RectTransform pnlCardParent;
        [SerializeField]
        TextMeshProUGUI lblRewCardCount;

        [SerializeField]
        GameObject pnlClaimed;

        [SerializeField]
        GameObject unitCardRes;
        [SerializeField]
        TextMeshProUGUI lblTitle;
        [SerializeField]
        GameObject pnlGlow;

        /// <summary>
        /// Kept so OnDestroy can destroy the card created by CreateUnitCard.
        /// </summary>
        CardController rewardCardCntr;
        int rewardIndex;

        public void Init(string title, Reward reward, string chestId, int index, UiContext context)
        {
            // Set first because SetCoinsReward and SetGemsReward read it to choose their icon.
            rewardIndex = index;

            SetTitle(title);
            SetActive(false);
            SetClaimed(false);
            SetChestReward(chestId, context);
            SetCoinsReward(reward.Soft);
            SetGemsReward(reward.Hard);

            string cardId = string.Empty;
            int amount = 0;

            // Only a reward with exactly one unit entry shows a card; any other count leaves the
            // id empty and the amount 0, which hides the card panel.
            if (reward.Units.Count() == 1)
            {
                cardId = reward.Units.Keys.ToList()[0];
                amount = reward.Units[cardId];
            }

            SetCardReward(cardId, amount, context);
        }

        public void SetTitle(string title)
        {
            lblTitle.text = title;
        }

        public void SetClaimed(bool claimed)
        {
            pnlClaimed.SetActive(claimed);
        }

        public void SetActive(bool active)
        {
            pnlGlow.SetActive(active);
        }

        /// <summary>
        /// With a chest id that is not in the user's chests, including an empty id, the chest panel
        /// is hidden.
        /// </summary>
        public void SetChestReward(string chestId, UiContext context)
        {
            if (context.User.Data.SlotChests.ContainsKey(chestId))
            {
                pnlChestReward.SetActive(true);

                string chestType = context.User.Data.SlotChests[chestId].ChestType;
                // The Image's object name records which chest sprite it holds, so loading the same
                // chest type again is skipped.
                if (!ImgChestIcon.name.Equals("chest_" + chestType))
                {
                    ImgChestIcon.sprite = Root.Instance.UiManager.Resources.GetSprite("chests", "battlechest_" + chestType);
                    ImgChestIcon.name = "chest_" + chestType;
                }
            }
            else
            {
                pnlChestReward.SetActive(false);
            }
        }

        public void SetGemsReward(int gems)
        {
            if (gems > 0)
            {
                // Loaded asynchronously; the null check drops the sprite if the Image is gone
                // before the callback runs.
                Root.Instance.AsyncFactory.Ui.GetShopItemIcon("Sprites/Shop/" + gemRewardNames[rewardIndex], spr =>
                {
                    if (ImgGemIcon != null)
                    {
                        ImgGemIcon.sprite = spr;
                    }
                }, ImgGemIcon);

                pnlGemsReward.SetActive(true);
                lblGemsCount.text = gems.ToString();
            }
            else
            {
                pnlGemsReward.SetActive(false);
            }
        }

        public void SetCoinsReward(int coins)
        {
            if (coins > 0)
            {
                // Same async pattern as the gem icon, using the coin icon names.
                Root.Instance.AsyncFactory.Ui.GetShopItemIcon("Sprites/Shop/" + coinRewardNames[rewardIndex], spr =>
                {
                    if (ImgCoinIcon != null)
                    {
                        ImgCoinIcon.sprite = spr;
                    }
                }, ImgCoinIcon);

                pnlCoinsReward.SetActive(true);
                lblCoinsCount.text = coins.ToString();
            }
            else
            {
                pnlCoinsReward.SetActive(false);
            }
        }

        public void SetCardReward(string unitId, int count, UiContext context)
        {
            if (count > 0)
            {
                // A count of 3 shows "3x".
                lblRewCardCount.text = count + "x";

                RectTransform cardRect = CreateUnitCard(unitId, context).GetComponent<RectTransform>();
                cardRect.SetParent(pnlCardParent);
                // First sibling, so it is drawn beneath the panel's other children.
                cardRect.SetAsFirstSibling();
                // Centre anchors with zero local position and unit scale put the card in the
                // middle of the parent at its own size.
                cardRect.anchorMax = new Vector2(0.5f, 0.5f);
                cardRect.anchorMin = new Vector2(0.5f, 0.5f);
                cardRect.localScale = Vector3.one;
                cardRect.localPosition = Vector3.zero;
            }
            else
            {
                pnlCardReward.SetActive(false);
            }
        }

        /// <summary>
        /// Builds a card for show only: dragging, the glow animator, the upgrade button and
        /// clicking are all turned off.
        /// </summary>
        GameObject CreateUnitCard(string unitId, UiContext context)
        {
            GameObject newCard = context.ResourceManager.Instantiate(unitCardRes, true);
            newCard.GetComponent<DragComponent>().enabled = false;
            rewardCardCntr = newCard.GetComponent<CardController>();
            rewardCardCntr.Init();
            rewardCardCntr.View.CardGlowGo.GetComponent<Animator>().enabled = false;
            rewardCardCntr.View.UpgradeBtn.gameObject.SetActive(false);
            rewardCardCntr.View.CardButton.enabled = false;

            string cardName = string.Empty;

            // An owned card is filled from the user's own card data with no new shine. Otherwise
            // the card is built from the unit definition, which must exist in Units, and shows the
            // new shine and glow.
            if (context.User.Cards.ContainsKey(unitId))
            {
                CardInfo cardInfo = context.User.Cards[unitId];
                BaseCardContentLoader.FillCard(cardInfo, rewardCardCntr);
                rewardCardCntr.View.ShowNewShineEffect(false);
                cardName = TextUtils.GetUnitName(cardInfo.Definition.Name, cardInfo.Stars, Root.Instance.Text);
            }
            else
            {
                CardInfo cardInfo = BaseCardContentLoader.CreateUnitInfo(context.User.Data.Units[unitId], 1);
                BaseCardContentLoader.FillCard(cardInfo, rewardCardCntr);
                rewardCardCntr.View.ShowNewShineEffect(true);
                rewardCardCntr.View.CardGlowGo.SetActive(true);
                cardName = TextUtils.GetUnitName(cardInfo.Definition.Name, cardInfo.Stars, Root.Instance.Text);
            }

            rewardCardCntr.View.SetTooltip(cardName);
            rewardCardCntr.View.ShowEnergyEgg(false);
            rewardCardCntr.View.ShowLevel(false);
            rewardCardCntr.ShowCardCounter(false);

            return newCard;
        }

        /// <summary>
        /// Releases the card controller made by CreateUnitCard; nothing is done if no card was
        /// created.
        /// </summary>
        void OnDestroy()
        {
            if (rewardCardCntr != null)
            {
                rewardCardCntr.Destroy();
            }
        }
    }
}
