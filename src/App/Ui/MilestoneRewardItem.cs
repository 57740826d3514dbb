/*
 * Shows one milestone reward row and switches it between in-progress, claimable and claimed looks.
 * Init reads the trophy threshold from the first task's Param, shows it, and starts loading the
 * chest icon in the background. SetRunning, SetForClaim and SetAsClaimed each clear the claim
 * button's listeners first, so only the claimable state leaves a handler bound. PlayAppearAnim is
 * separate and only fires the animator trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using Lib.Ui.Comp;
using App.Db;

namespace App.Ui
{
    public class MilestoneRewardItem : LeagueItem
    {
        [SerializeField] Animator animator;
        [SerializeField] Image star;
        [SerializeField] Image reward;
        [SerializeField] Image claimed;
        [SerializeField] Text trophies;
        [SerializeField] Text claim;
        [SerializeField] Text title;
        [SerializeField] GameObject rewardGlow;
        [SerializeField] private CButton claimButton;

        public void Init(QuestDefinition questDef)
        {
            var finalValue = 0;
            // TryParse writes 0 on failure, so a Param of "1500" gives 1500 and "abc" gives 0.
            // Tasks must hold at least one entry.
            int.TryParse(questDef.Tasks[0].Param, out finalValue);
            Trophies = finalValue;
            trophies.text = Trophies.ToString();
            Id = questDef.Id;
            // Init returns before the sprite is set. StartCoroutine needs this GameObject to be
            // active.
            StartCoroutine(LoadRewardImage(questDef));
        }

        public void SetAsClaimed()
        {
            claim.text = Root.Instance.Text.GetText("STR_QUEST_ARENA_CLAIMED");
            claim.enabled = true;
            claimed.enabled = true;
            rewardGlow.SetActive(false);
            // Clearing here stops a handler bound earlier by SetForClaim from firing after the
            // reward is claimed.
            claimButton.onClick.RemoveAllListeners();
            title.enabled = false;
        }

        public void SetForClaim(Action onClaim)
        {
            claim.text = Root.Instance.Text.GetText("STR_CLAIM_REWARD");
            claim.enabled = true;
            claimed.enabled = false;
            rewardGlow.SetActive(true);
            claimButton.onClick.RemoveAllListeners();
            // The lambda calls onClaim only on click, so a null onClaim throws at click time, not
            // here.
            claimButton.onClick.AddListener(() => { onClaim(); });
            title.enabled = false;
        }

        public void SetRunning()
        {
            claim.enabled = false;
            claimed.enabled = false;
            rewardGlow.SetActive(false);
            claimButton.onClick.RemoveAllListeners();
            title.enabled = true;
        }

        public void PlayAppearAnim()
        {
            animator.SetTrigger("play");
        }

        IEnumerator LoadRewardImage(QuestDefinition questDef)
        {
            bool finished = false;
            // RewardChest is a key into the user's chests, and its ChestType is appended to the
            // icon path.
            var chestName = Root.Instance.Session.User.Data.Chests[questDef.RewardChest].ChestType;
            Root.Instance.AsyncFactory.Ui.GetShopItemIcon("Sprites/Icons/BattleChest_" + chestName, (spr) =>
            {
                reward.sprite = spr;
                finished = true;
            }, null);
            // The coroutine ends only after the icon callback has set finished.
            yield return new WaitUntil(() => { return finished; });
        }
    }
}
