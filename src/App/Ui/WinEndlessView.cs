/*
 * View for the endless-mode win screen: exposes buttons, animators, panels and particle pools for
 * a controller to drive, and writes the reward labels. Initialize hides the reward panels,
 * buttons, coin burst and doubled-coin effect so they can be revealed step by step; the setters
 * write values truncated to integers. DoubleUpCoins and ShowBlinkEffect replay the doubled-coin
 * effect, and StopAnimsAndParticles stops each of the view's ten animators.
 */
using System.Collections;
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Spine;
using TMPro;
using App.Usr.Data;

namespace App.Ui
{
    public class WinEndlessView : Window {

        #region EXPOSED
        public CButton BtnOK;
        public CButton BtnMap;
        public CButton BtnSkipSequence;

        [SerializeField] private TextMeshProUGUI lblLevel;
        [SerializeField] private TextMeshProUGUI lblCoins;
        [SerializeField] private TextMeshProUGUI lblXp;
        [SerializeField] private TextMeshProUGUI lblTrophies;
        [SerializeField] private TextMeshProUGUI lblGems;

        [SerializeField] private GameObject doubledCoinsEffect;

        public Animator playerProfileFxAnimator;
        public Animator profileAnimator;
        public Animator coinAnimator;
        public Animator xpAnimator;
        public Animator trophiesAnimator;
        public Animator GemAnimator;
        public Animator labelTrophyAnimator;
        public Animator labelXpAnimator;
        public Animator labelCoinAnimator;
        public Animator labelGemAnimator;
        public GameObject pnlCoins;
        public GameObject pnlTrophies;
        public GameObject pnlXp;
        public GameObject pnlGems;
        public GameObject pnlButtons;
        public GameObject coinsBurstParticles;
        public GameObject contentPanel;

        //Particles
        public CustomParticlePool XpParticlePool;
        public CustomParticlePool TrophiesParticlePool;
        public CustomParticlePool CoinsParticlePool;
        public CustomParticlePool GemsParticlePool;
        #endregion

        #region MONO
        public override void Init(object param)
        {
            base.Init(param);
            // Zeroing both offsets stretches the window to fill its parent.
            RectTransform rectTransformWidthFill = gameObject.GetComponent<RectTransform>();
            rectTransformWidthFill.offsetMin = Vector2.zero;
            rectTransformWidthFill.offsetMax = Vector2.zero;
        }

        #endregion

        public void Initialize()
        {
            // Hides everything revealed later in the sequence, including the buttons, so nothing
            // shows early.
            pnlCoins.SetActive(false);
            pnlXp.SetActive(false);
            pnlTrophies.SetActive(false);
            pnlGems.SetActive(false);
            pnlButtons.SetActive(false);
            coinsBurstParticles.SetActive(false);

            doubledCoinsEffect.SetActive(false);
        }

        public void SetLevel(string level)
        {
            lblLevel.text = level;
        }

        public void SetCoins(float value)
        {
            // The cast truncates toward zero, so 12.9 shows as "12" and -0.5 as "0"; the other
            // setters behave the same way.
            lblCoins.text = ((int)value).ToString();
        }

        public void SetXp(float value)
        {
            lblXp.text = ((int)value).ToString();
        }

        public void SetTrophies(float value)
        {
            lblTrophies.text = ((int)value).ToString();
        }

        public void SetGems(float value)
        {
            lblGems.text = ((int)value).ToString();
        }

        public void ShowBlinkEffect()
        {
            // Turning the effect off and on restarts it even when it is already active.
            doubledCoinsEffect.SetActive(false);
            doubledCoinsEffect.SetActive(true);
        }

        /// <summary>
        /// After a short wait, shows the doubled coin count and replays the blink.
        /// </summary>
        public IEnumerator DoubleUpCoins(int sc)
        {
            // The 0.2 second wait runs as a nested coroutine started on this view.
            yield return StartCoroutine(App.Ui.WaitCoroutine.Start(0.2f));
            // The value is written as given; any doubling is done by the caller.
            lblCoins.text = sc.ToString();
            ShowBlinkEffect();
        }


		public void StopAnimsAndParticles()
		{
			// Only animators are stopped here; the particle pools are not touched.
			profileAnimator.Stop();
			coinAnimator.Stop();
			xpAnimator.Stop();
			trophiesAnimator.Stop();
			GemAnimator.Stop();
			labelTrophyAnimator.Stop();
			labelXpAnimator.Stop();
			labelCoinAnimator.Stop();
			labelGemAnimator.Stop();
			playerProfileFxAnimator.Stop();
		}
    }
}
