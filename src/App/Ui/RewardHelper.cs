/*
 * Builds reward icons for the experience, soft-currency and hard-currency parts of a Reward and
 * hands each one to a caller-supplied callback. The icon prefab and the three sprites are loaded
 * through the context's resource manager the first time they are needed, then cached in static
 * fields shared by every call. Clear nulls the cached prefab and the coin and gem sprites so they
 * are reloaded later. Amounts show as one number, or as a range when a maxReward is passed.
 */
using UnityEngine;
using Lib.Ui;

using App.Db;

namespace App.Ui
{
    public static class RewardHelper
    {
        private static GameObject questRewardRes;
        private static Sprite imgGem;
        private static Sprite imgCoin;
        private static Sprite imgMedal;
        private static Sprite imgXp;
        private static GameObject questRewardItemRes;

        /// <summary>
        /// Icons come out in the order XP, soft, hard, and only for parts above zero. A reward with
        /// all three at zero or below produces no icon, though the prefab is still loaded. context
        /// must carry a ResourceManager.
        /// </summary>
        public static void CreateReward(Reward reward, System.Action<GameObject> addReward, UiContext context, Reward maxReward = null)
        {
            if(questRewardRes == null)
            {
                questRewardRes = context.ResourceManager.LoadPrefab("Prefabs/Ui/Components/Menu/QuestsWindow/QuestRewardIcon");
            }

            if (reward.Experience > 0)
            {
                if (imgXp == null)
                {
                    imgXp = context.ResourceManager.Load<Sprite>("Sprites/ResourceIcons/img_icon_xp");
                }

                GameObject obj = GameObject.Instantiate(questRewardRes);
                UnitIconController itemCntr = obj.GetComponent<UnitIconController>();
                itemCntr.InjectUiContext(context);
                itemCntr.SetIcon(imgXp);
                string amount = reward.Experience.ToString();
                // With a maxReward the count reads as a range: Experience 50 with a max of 120
                // gives "50-120", while a max of 0 keeps just "50".
                if (maxReward != null && maxReward.Experience > 0)
                {
                    amount += "-" + maxReward.Experience.ToString();
                }
                itemCntr.SetCount(amount);

                // The icon is instantiated without a parent, so where it ends up is left to
                // addReward.
                addReward.Invoke(obj);
            }

            if (reward.Soft > 0)
            {
                if (imgCoin == null)
                {
                    imgCoin = context.ResourceManager.Load<Sprite>("Sprites/ResourceIcons/img_icon_gold");
                }

                GameObject obj = GameObject.Instantiate(questRewardRes);
                UnitIconController itemCntr = obj.GetComponent<UnitIconController>();
                itemCntr.InjectUiContext(context);
                itemCntr.SetIcon(imgCoin);
                string amount = reward.Soft.ToString();
                if (maxReward != null && maxReward.Soft > 0)
                {
                    amount += "-" + maxReward.Soft.ToString();
                }
                itemCntr.SetCount(amount);

                addReward.Invoke(obj);
            }

            if (reward.Hard > 0)
            {
                if (imgGem == null)
                {
                    imgGem = context.ResourceManager.Load<Sprite>("Sprites/ResourceIcons/img_icon_gems_02");
                }

                GameObject obj = GameObject.Instantiate(questRewardRes);
                UnitIconController itemCntr = obj.GetComponent<UnitIconController>();
                itemCntr.InjectUiContext(context);
                itemCntr.SetIcon(imgGem);
                string amount = reward.Hard.ToString();
                if (maxReward != null && maxReward.Hard > 0)
                {
                    amount += "-" + maxReward.Hard.ToString();
                }
                itemCntr.SetCount(amount);

                addReward.Invoke(obj);
            }
        }

        /// <summary>
        /// The next CreateReward reloads whatever is nulled here through the context it is given.
        /// </summary>
        public static void Clear()
        {
            questRewardRes = null;
            imgGem = null;
            imgCoin = null;
            imgMedal = null;
            questRewardItemRes = null;
        }
    }
}
