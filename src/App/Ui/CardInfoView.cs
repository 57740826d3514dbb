/*
 * Drives the card detail window, which shows a card's name, level, rarity colours, upgrade price,
 * card counter and the evolution and level effects. Callers push values in through the setters and
 * bind each button's callback with the SetXButtonAction methods. ShowSpecialText swaps the upgrade
 * section and level label for a text message, and Reset brings them back and turns the effects
 * off. PlayConsumeCardAnim is a coroutine that runs the counter's consume animation while the
 * level-up particles and the counter's particles play. Initialize reads this window's Canvas
 * order, so it should run once that order is set.
 */
using System;
using System.Collections;
using Lib.Ui;
using Lib.Ui.Comp;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class CardInfoView : Window
    {
        [SerializeField] private TextMeshProUGUI rarityName;
        [SerializeField] private TextMeshProUGUI unitName;
        [SerializeField] private TextMeshProUGUI upgradePrice;

        [SerializeField] private UiSprite unitSprite;
        [SerializeField] private Image cardRibbon;
        [SerializeField] private Image frame;
        [SerializeField] private Image background;
        [SerializeField] private CButton closeButton;
        [SerializeField] private CButton upgradeButton;
        [SerializeField] private Transform statsContainer;
        [SerializeField] private TextMeshProUGUI level;
        [SerializeField] private Material grayscaleMaterial;
        [SerializeField] private CardCounterBar cardCounter;
        [SerializeField] private Animator evolutionEffect;
        [SerializeField] private Animator levelEffect;
        [SerializeField] private ParticleSystem levelUpEffect;
        [SerializeField] private TextMeshProUGUI specialText;

        protected override void Awake()
        {
            base.Awake();
            // The counter's particles start hidden, and only PlayConsumeCardAnim turns them on for
            // the length of its animation.
            cardCounter.ShowConsumesParticles(false);
        }

        public void Initialize()
        {
            // Both effect canvases go 199 above this window's canvas so they draw over its
            // contents. A window at order 10 gives 209. A later change to the window's order is
            // not passed on to the effects.
            var effectSortOrder = GetComponent<Canvas>().sortingOrder + 199;
            evolutionEffect.GetComponent<Canvas>().sortingOrder = effectSortOrder;
            levelEffect.GetComponent<Canvas>().sortingOrder = effectSortOrder;
        }

        public void SetName(string name)
        { unitName.text = name; }

        public void SetLevelText(string text)
        {
            // Null or empty text hides the label instead of showing it blank. The old text stays
            // in the component.
            if (string.IsNullOrEmpty(text))
            {
                level.enabled = false;    
            }
            else
            {
                level.enabled = true;
                level.text = text;    
            }

        }

        public void SetRarityColor(CardSettings.RaritySettings settings)
        {
            background.color = settings.Background;
            frame.color = settings.Frame;
            // The ribbon takes the background's RGB with alpha forced to 1, so a translucent
            // background still gives an opaque ribbon.
            cardRibbon.color = new Color(settings.Background.r, settings.Background.g, settings.Background.b, 1f);
        }

        public void SetRarityName(string rarity)
        { rarityName.text = rarity; }

        public void SetUpgradePrice(int price)
        { upgradePrice.text = price.ToString(); }

        // CLOSE BUTTON
        public void SetCloseButtonAction(Action action, UiContext context)
        {
            closeButton.BackKeyClick = true;
            closeButton.InjectUiContext(context);
            // Old listeners are removed first, so each call replaces the callback instead of
            // adding to it. A window reused for another card then fires only the latest action.
            closeButton.onClick.RemoveAllListeners();
            closeButton.onClick.AddListener(delegate
            {
                action();
            });
        }

        // UPGRADE BUTTON
        public void SetUpgradeButtonAction(Action action, string unitId)
        {
            // The button is named after the unit, so unitId "knight" gives "BtnUpgrade_knight".
            upgradeButton.SetName(string.Format("BtnUpgrade_{0}", unitId));
            upgradeButton.onClick.RemoveAllListeners();
            upgradeButton.onClick.AddListener(delegate
            {
                action();
            });
        }

        public void SetCloseButtonActive(bool active)
        {
            // Turns BackKeyClick and Enabled on or off together, undoing what SetCloseButtonAction
            // set.
            closeButton.BackKeyClick = active;
            closeButton.Enabled = active;
        }

        public void SetUpgradeButtonActive(bool active)
        {
            // Grayscale 0 is used when active and 1 when inactive.
            upgradeButton.Enabled = active;
            // Full grayscale marks the button as unavailable.
            upgradeButton.SetGrayscale(active ? 0 : 1);
        }

        public void SetToMaxLevel(bool isMaxed)
        {
            // Both named children must sit directly under the button. Otherwise Find returns null
            // and the .gameObject access throws.
            upgradeButton.transform.FindChild("MaxedContent").gameObject.SetActive(isMaxed);
            upgradeButton.transform.FindChild("UpgradeContent").gameObject.SetActive(!isMaxed);
            // Only the maxed case changes the counter. Going back to not maxed leaves the counter
            // at max until SetCounterValues is called again.
            if (isMaxed)
            {
                cardCounter.SetToMax();
            }
        }

        public void SetCounterValues(int actual, int required)
        {
            cardCounter.SetValues(actual, required);
        }

        public IEnumerator PlayConsumeCardAnim()
        {
            Root.Instance.Sound.PlaySfx("ProgressLevel");
            levelUpEffect.Play();
            cardCounter.ShowConsumesParticles(true);
            // Waits for the counter's 0.5 s consume animation before hiding its particles and
            // stopping the level-up effect. The sound is played once, at the start.
            yield return StartCoroutine(cardCounter.ConsumeCoroutineAnim(0.5f));
            cardCounter.ShowConsumesParticles(false);
            levelUpEffect.Stop();
        }

        public void ShowEvolutionEffect(bool show)
        {
            evolutionEffect.gameObject.SetActive(show);
        }

        public void ShowLevelEffect(bool show)
        {
            levelEffect.gameObject.SetActive(show);
        }

        public void ShowSpecialText(string text)
        {
            specialText.enabled = true;
            specialText.text = text;
            // The special text takes the place of the counter, the upgrade button and the level
            // label until Reset is called.
            ShowUpgradeSection(false);
            ShowLevel(false);
        }

        /// <summary>
        /// Reset restores visibility only. It leaves texts, counter values and button bindings as
        /// they are.
        /// </summary>
        public void Reset()
        {
            specialText.enabled = false;
            ShowUpgradeSection(true);
            ShowLevel(true);
            ShowEvolutionEffect(false);
            ShowLevelEffect(false);
        }

        public void ShowUpgradeSection(bool show)
        {
            cardCounter.gameObject.SetActive(show);
            upgradeButton.gameObject.SetActive(show);
        }

        private void ShowLevel(bool show)
        {
            level.enabled = show;
        }

        public Transform GetLevelUpEffectTransform()
        { return levelUpEffect.transform.parent; }
    }
}
