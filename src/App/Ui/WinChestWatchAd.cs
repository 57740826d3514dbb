/*
 * Lets the player watch an ad to double a win reward. Start caches whichever reward controller is
 * an ancestor and wires the button. After the ad, a loading indicator covers the server request,
 * and the callback animates the coin total.
 */
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;
using App.Net.Api;

namespace App.Ui
{
    public class WinChestWatchAd : Lib.Ui.Controller
    {
        [SerializeField] private CButton BtnWatchAd;
        [SerializeField] private Text lblDesc;

        private RewardChestBaseController chestBaseCntr;
        private WinEndlessController endlessCntr;

        protected override void Start()
        {
            // Either lookup may be null; OnRewardDoubled tries the chest controller first, then
            // the endless one.
            chestBaseCntr = GetComponentInParent<RewardChestBaseController>();
            endlessCntr = GetComponentInParent<WinEndlessController>();

            BtnWatchAd.onClick.AddListener(WatchAd);
        }

        private void WatchAd()
        {
            // If no ad is ready, the tap does nothing.
            if (Root.Instance.AdController.IsReady())
            {
                Root.Instance.AdController.Show(() =>
                {
                    // Hides the button's parent, removing the whole button area.
                    BtnWatchAd.transform.parent.gameObject.SetActive(false);

                    if (lblDesc != null)
                        lblDesc.text = Context.TextManager.GetText("STR_AD_FINISHED_WATCHING");

                    Root.Instance.UiManager.ShowNetActionLoading();
                    Root.Instance.Session.User.Actions.DoubleReward(OnRewardDoubled);
                });
            }
        }

        private void OnRewardDoubled(DoubleRewardResponse resp)
        {
            Root.Instance.UiManager.HideNetActionLoading();
            // A null reward leaves the coins unchanged, but the loading indicator is still hidden.
            if (resp.Reward != null)
            {
                // Target is stored SC plus Soft, e.g. 50 + 50 animates to 100.
                if (chestBaseCntr != null)
                    StartCoroutine(chestBaseCntr.RewardChestView.DoubleUpCoins(
                        chestBaseCntr.ChestData.SC + resp.Reward.Soft));
                else if (endlessCntr != null)
                    StartCoroutine(endlessCntr.WinEndlessView.DoubleUpCoins(
                        endlessCntr.RewardData.SC + resp.Reward.Soft));
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
