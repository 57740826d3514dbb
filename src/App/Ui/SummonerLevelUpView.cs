/*
 * Displays the level-up result and reveals it in steps. SetDataForUpgrade fills the name, level,
 * health and rewards, hiding reward entries that are zero, or the whole rewards panel when all of
 * them are. StartAnimsCoroutine hides the addon and reward labels, waits startAnimTimer, then
 * shows each one statsAnimTimer apart and clears IsAnimRunning at the end. FinishAnims zeroes the
 * timers and clears the flag, so the controller's next tap leaves the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;
using Lib.Ui.Comp;
using App.Usr.Data;
using App.Db;
using App.Ui;

namespace App.Ui
{
	public class SummonerLevelUpView : Window
	{
		public UiSprite SummonerUiSprite;
		public Text SummonerLevelTxt;
		public Text SummonerHeroNameTxt;

        public Transform StatsPanel;
        public Transform ResourcesPanel;
        public Transform ResCoinsPanel;
        public Transform ResGemsPanel;
        public Transform ResStaminaPanel;

        public Text StatHPNewValueTxt;
        public Text StatHPAddonValueTxt;

        public Text ResCoinsTxt;
        public Text ResGemsTxt;
        public Text ResStaminaTxt;
        

        public bool IsAnimRunning { get; set; }

        /// <summary>
        /// Seconds before the reveal starts, and between each reveal step; FinishAnims sets both to
        /// zero.
        /// </summary>
        private float startAnimTimer = 1.5f;
        private float statsAnimTimer = 0.5f;

        private Coroutine currentWaitCoroutine;
        private Coroutine statsAnimCoroutine;

		public override void Init (object param)
		{
			(transform as RectTransform).localScale = Vector3.one;
			(transform as RectTransform).localPosition = Vector3.zero;

            // While the infinite_stamina experiment passes, the stamina reward panel is hidden.
            if(Root.Instance.Experimentation.Passes("infinite_stamina"))
            {
                ResStaminaPanel.gameObject.SetActive(false);
            }
                        						
			// Set here and cleared by StartStatsAnims or FinishAnims. The controller reads it to
			// decide whether a tap skips the animation or leaves the window.
			IsAnimRunning = true;
		}

        public void SetDataForUpgrade(SummonerLevelUpLoader.DataForUpgrade data)
        {
            SummonerHeroNameTxt.text = data.HeroName;
            SummonerLevelTxt.text = Root.Instance.Text.GetText("STR_LEVEL") + " " + data.LevelAfter;

            // Shows health before the level-up, with the gain shown separately as "+N". For
            // example, 100 to 120 shows 100 and +20.
            StatHPNewValueTxt.text = data.HPBefore.ToString();

            if(data.HPAddon > 0)
            {
                StatHPAddonValueTxt.text = "+" + data.HPAddon;
            }
            else
            {
                // Disabling the text component keeps the addon invisible even when StartStatsAnims
                // would later activate its GameObject.
                StatHPAddonValueTxt.enabled = false;
            }

            if((data.Coins + data.Gems + data.Stamina) > 0)
            {
                if(data.Coins > 0)
                {
                    ResCoinsTxt.text = data.Coins.ToString();
                }
                else
                {
                    ResCoinsPanel.gameObject.SetActive(false);
                }

                if(data.Gems > 0)
                {
                    ResGemsTxt.text = data.Gems.ToString();
                }
                else
                {
					ResGemsPanel.gameObject.SetActive(false);
                }

                if(data.Stamina > 0)
                {
                    ResStaminaTxt.text = data.Stamina.ToString();
                }
                else
                {
                    ResStaminaPanel.gameObject.SetActive(false);
                }
            }
            else
            {
                ResourcesPanel.gameObject.SetActive(false);
            }
        }

        private IEnumerator StartStatsAnims(SummonerLevelUpLoader.DataForUpgrade data)
        {
            // The addon wait is skipped when health did not grow, so the reward labels appear one
            // step sooner.
            if(data.HPAddon > 0)
            {
                currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start(statsAnimTimer));
                yield return currentWaitCoroutine;
                StatHPAddonValueTxt.gameObject.SetActive(true);
            }

            // Labels inside panels hidden by SetDataForUpgrade become active here but stay
            // invisible, because their panel is inactive.
            currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start(statsAnimTimer));
            yield return currentWaitCoroutine;
            ResCoinsTxt.gameObject.SetActive(true);

            currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start(statsAnimTimer));
            yield return currentWaitCoroutine;
            ResGemsTxt.gameObject.SetActive(true);

            currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start(statsAnimTimer));
            yield return currentWaitCoroutine;
            ResStaminaTxt.gameObject.SetActive(true);

            IsAnimRunning = false;
        }

        public IEnumerator StartAnimsCoroutine(SummonerLevelUpLoader.DataForUpgrade data)
        {
            StatHPAddonValueTxt.gameObject.SetActive(false);
            ResCoinsTxt.gameObject.SetActive(false);
            ResGemsTxt.gameObject.SetActive(false);
            ResStaminaTxt.gameObject.SetActive(false);

            // Yielding the started Coroutine resumes this method only when that wait has finished.
            currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start(startAnimTimer));
            yield return currentWaitCoroutine;

            statsAnimCoroutine = StartCoroutine(StartStatsAnims(data));
            yield return statsAnimCoroutine;
        }

        public void FinishAnims()
        {          
            // Sets WaitCoroutine's static WaitDuration and this view's timers to zero, so reveal
            // waits started after this call get zero duration.
            WaitCoroutine.WaitDuration = 0;
            startAnimTimer = 0;
            statsAnimTimer = 0;
        
            IsAnimRunning = false;
        }

        private void OnDestroy()
        {
            if(statsAnimCoroutine != null)
            {
                StopCoroutine(statsAnimCoroutine);
            }
        }
	}
}
