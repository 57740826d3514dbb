/*
 * Shows the hero level-up window. SetDataForUpgrade fills the stat texts with the before values,
 * sets up the perk panel and shows the current model; StartAnimsCoroutine then plays the upgrade
 * sequence. That sequence consumes cards in the counter bar and creates the upgraded model in the
 * background. It then fades the old model into the new one with VisualFadeEffect and reveals the
 * stat addons one by one. IsAnimRunning is true from Init until the sequence ends or FinishAnims
 * runs, and FinishAnims shortens the remaining waits and raises the speed factors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lib.Ui;
using UnityEngine;
using UnityEngine.UI;
using App.Vis;

namespace App.Ui
{
	public class HeroLevelUpView : Window
	{
		public UiSprite HeroUiSprite;
		public Text HeroLevelTxt;
		public Text HeroNameTxt;

		public Transform StatsPanel;
		public Transform PerksPanel;
		public Transform PerksItem;
		public Transform PerksItemEffect;

		public Text StatHPNewValueTxt;
		public Text StatHPAddonValueTxt;

		public Text StatAttackNewValueTxt;
		public Text StatAttackAddonValueTxt;

		public Text StatSpeedNewValueTxt;
		public Text StatSpeedAddonValueTxt;

		public Text StatAttackSpeedNewValueTxt;
		public Text StatAttackSpeedAddonValueTxt;

		public Text PerksDescTxt;
		public Text PerksTitleTxt;

		public Animator ShineEffectAnimator;
		public Animator PerkAnimator;

		public ParticleSystem CharacterUpgradePS;

		public Material NextNewPerkMat;
		public Image NewPerkImg;

		public CardCounterBar CardCounterBar;

		public GameObject PnlAttack;
		public GameObject PnlHp;
		public GameObject PnlAttackSpeed;
		public GameObject PnlMoveSpeed;

		/// <summary>
		/// The wait currently being yielded on; each wait step overwrites it.
		/// </summary>
		private Coroutine currentWaitCoroutine;
		
		/// <summary>
		/// Added in SetDataForUpgrade, so FinishAnims checks for null in case it runs earlier.
		/// </summary>
		private VisualFadeEffect fadeEffect;

		/// <summary>
		/// Wait lengths in seconds. Each wait reads its value when it starts, so after FinishAnims
		/// zeroes them the remaining waits are zero-length.
		/// </summary>
		private float startAnimTimer = 1.5f;
		private float statsAnimTimer = 0.5f;
		private float perkAnimTimer = 1.0f;
		
		public bool IsAnimRunning { get; set; }

		public override void Init (object param)
		{
			((RectTransform)transform).localScale = Vector3.one;
			((RectTransform)transform).localPosition = Vector3.zero;
			HideAllStatsAddon ();

			// The controller reads this flag to choose between skipping the animations and closing
			// the window.
			IsAnimRunning = true;
		}

		public void SetDataForUpgrade (HeroLevelUpLoader.DataForUpgrade data, App.Usr.Data.CardInfo unitInfo)
		{
			// Texts start at the before values. An addon label is disabled when its gain is not
			// positive, and every addon object stays hidden until StartStatsAnims shows it.
			StatAttackNewValueTxt.text = data.AttackBefore.ToString ();
			if (data.AttackAddon > 0) {
				StatAttackAddonValueTxt.text = "+" + data.AttackAddon;
			} else {
				StatAttackAddonValueTxt.enabled = false;
			}

			StatHPNewValueTxt.text = data.HPBefore.ToString ();
			if (data.HPAddon > 0) {
				StatHPAddonValueTxt.text = "+" + data.HPAddon;
			} else {
				StatHPAddonValueTxt.enabled = false;
			}

			StatAttackSpeedNewValueTxt.text = data.AttackSpeedBefore.ToString ();
			if (data.AttackSpeedAddon > 0) {
				StatAttackSpeedAddonValueTxt.text = "+" + data.AttackSpeedAddon;
			} else {
				StatAttackSpeedAddonValueTxt.enabled = false;
			}

			StatSpeedNewValueTxt.text = data.MoveSpeedBefore.ToString ();
			if (data.MoveSpeedAddon > 0) {
				StatSpeedAddonValueTxt.text = "+" + data.MoveSpeedAddon;
			} else {
				StatSpeedAddonValueTxt.enabled = false;
			}

			PerksDescTxt.enabled = false;
			PerkAnimator.gameObject.SetActive(false);
			
			// Only the first new perk is displayed. A perk unlocking at the next level is revealed
			// later by StartStatsAnims; one unlocking at a later level is shown at once, with
			// NextNewPerkMat and a title naming that level.
			if (data.NewPerks.Count > 0) {
				Sprite newPerkSrite = Root.Instance.Res.Load<Sprite> ("Sprites/Perks/" + data.NewPerks [0]);

				// A missing perk sprite falls back to a placeholder icon.
				if (newPerkSrite == null) {
					newPerkSrite = PrototypeUtils.GetPlaceholderIcon();
				}

				NewPerkImg.sprite = newPerkSrite;
				PerksDescTxt.text = data.NewPerksDesc [0];
				
				if (!data.IsNewPerkUnlocked) {
					NewPerkImg.material = this.NextNewPerkMat;
					PerksTitleTxt.text = Root.Instance.Text.GetText ("STR_LEVELUP_HERO_SKILLS_AT_LEVEL", "level", data.NewPerksLevel.ToString ());
					PerksItemEffect.gameObject.SetActive(false);
					PerksDescTxt.enabled = true;
					PerkAnimator.gameObject.SetActive(true);
				}
			} else {
				PerksPanel.gameObject.SetActive (false);
			}
			
			int canvasSortOrder = GetComponent<Canvas> ().sortingOrder;
			// The layer name follows the window manager's blurring setting, and the model is drawn
			// 60 sort orders above this canvas.
			string canvasRenderLayerBefore = Root.Instance.UiManager.WindowManager.UseBlurring ? "UI2" : "UI";
			
			HeroUiSprite.InsertSprite (data.VisualBefore.gameObject, true, canvasSortOrder + 60, canvasRenderLayerBefore, new Vector2 (0f, 0.5f));
			HeroNameTxt.text = data.HeroName;
			// The level text already shows the new level while the stats still show the old
			// values.
			HeroLevelTxt.text = Root.Instance.Text.GetText ("STR_LEVEL") + " " + data.LevelAfter.ToString ();
			CardCounterBar.SetValues (unitInfo.Count, unitInfo.CopiesRequired);

			fadeEffect = gameObject.AddComponent <VisualFadeEffect> ();

			// Spell cards keep only the attack panel, which takes on the HP panel's frame color.
			if (unitInfo.Definition.UnitType.Equals ("Spell")) {
				Color lvlUpFrameColor = this.PnlHp.GetComponent <Image> ().color;
				
				this.PnlAttack.GetComponent <Image> ().color = lvlUpFrameColor;
				this.PnlAttackSpeed.SetActive (false);
				this.PnlHp.SetActive (false);
				this.PnlMoveSpeed.SetActive (false);
			}
		}

		private void HideAllStatsAddon ()
		{
			StatHPAddonValueTxt.gameObject.SetActive (false);
			StatAttackAddonValueTxt.gameObject.SetActive (false);
			StatSpeedAddonValueTxt.gameObject.SetActive (false);
			StatAttackSpeedAddonValueTxt.gameObject.SetActive (false);
		}
		
		/// <summary>
		/// Shows each positive addon after one statsAnimTimer wait, in the order HP, attack, move
		/// speed, attack speed; a stat with no gain costs no wait. It then waits perkAnimTimer.
		/// When the perk unlocks at this level, the perk animation shows before that wait and its
		/// text after it. Finally it clears IsAnimRunning.
		/// </summary>
		public IEnumerator StartStatsAnims (HeroLevelUpLoader.DataForUpgrade data)
		{
			if (data.HPAddon > 0) {
				currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start (statsAnimTimer));
				yield return currentWaitCoroutine;
		
				StatHPAddonValueTxt.gameObject.SetActive (true);
			}
			
			if (data.AttackAddon > 0) {
				currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start (statsAnimTimer));
				yield return currentWaitCoroutine;
		
				StatAttackAddonValueTxt.gameObject.SetActive (true);
			}
			
			if (data.MoveSpeedAddon > 0) {
				currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start (statsAnimTimer));
				yield return currentWaitCoroutine;
		
				StatSpeedAddonValueTxt.gameObject.SetActive (true);
			}
			
			if (data.AttackSpeedAddon > 0) {
				currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start (statsAnimTimer));
				yield return currentWaitCoroutine;
		
				StatAttackSpeedAddonValueTxt.gameObject.SetActive (true);
			}
			
			if(data.IsNewPerkUnlocked) {
				PerkAnimator.gameObject.SetActive(true);
			}
	
			currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start (perkAnimTimer));
			yield return currentWaitCoroutine;
			
			if(data.IsNewPerkUnlocked) {
				PerksDescTxt.enabled = true;
			}
			
			IsAnimRunning = false;
		}
		
		public IEnumerator StartAnimsCoroutine (HeroLevelUpLoader.DataForUpgrade data, App.Usr.Data.CardInfo unitInfo)
		{
			ShineEffectAnimator.gameObject.SetActive (false);
			// The counter starts full at the before requirement, e.g. 10 of 10, ahead of the
			// consume animation.
			CardCounterBar.SetValues (data.CardsRequiredBefore, data.CardsRequiredBefore);

			currentWaitCoroutine = StartCoroutine (WaitCoroutine.Start(statsAnimTimer));
			yield return currentWaitCoroutine;

			// The upgraded model is created asynchronously and kept hidden. The this != null check
			// skips the callback's work if the window was destroyed first.
			StartCoroutine (Root.Instance.AsyncFactory.CreateUnit (unitInfo.Definition, data.StarsAfter, unitGo => {
				if (this != null) {
					int canvasSortOrder = GetComponent<Canvas> ().sortingOrder;
					data.VisualAfter = unitGo.GetComponent<App.Vis.Visual> ();
					data.VisualAfter.gameObject.SetActive (false);
				}
			}));

			this.CharacterUpgradePS.Play ();

			this.CardCounterBar.ShowConsumesParticles (true);
			yield return StartCoroutine (this.CardCounterBar.ConsumeCoroutineAnim (2.5f));
			this.CardCounterBar.ShowConsumesParticles (false);

			// After consuming, the counter shows the leftover cards against the next requirement.
			CardCounterBar.SetValues (data.CardsCountAfter, data.CardsRequiredAfter);

			// A star change also plays the shine and switches to the post-upgrade name.
			if (data.StarsBefore != data.StarsAfter) {
				ShineEffectAnimator.gameObject.SetActive (true);
				HeroNameTxt.text = data.HeroNameAfter;
			}

			// Polls each frame until the creation callback has set VisualAfter.
			while (data.VisualAfter == null) {
				yield return null;
			}

  		    // The fade calls back once the old model is fully white. At that moment the new model
  		    // is activated and swapped into the UI sprite, and then it fades in.
  		    yield return StartCoroutine(fadeEffect.Run(data.VisualBefore, data.VisualAfter, 0.4f, () => {
			    if (this != null) {
				    int canvasSortOrder = GetComponent<Canvas> ().sortingOrder;
				    data.VisualAfter.gameObject.SetActive (true);

				    string canvasRenderLayerAfter = Root.Instance.UiManager.WindowManager.UseBlurring ? "UI2" : "UI";
				    HeroUiSprite.InsertSprite (data.VisualAfter.gameObject, true, canvasSortOrder + 60, canvasRenderLayerAfter, new Vector2 (0f, 0.5f));
			 	}
		  	}));

			CharacterUpgradePS.Stop();
			yield return StartCoroutine(StartStatsAnims(data));
		}
		
		/// <summary>
		/// Skips the sequence: it makes the fade and the counter bar 5 times faster and sets
		/// WaitCoroutine.WaitDuration and the local wait lengths to 0. IsAnimRunning is cleared at
		/// once, so the next touch closes the window.
		/// </summary>
		public void FinishAnims ()
		{
			if (fadeEffect != null) {
				fadeEffect.SpeedCoef = 5f;
			}

			WaitCoroutine.WaitDuration = 0f;
			startAnimTimer = 0f;
			statsAnimTimer = 0f;
			perkAnimTimer = 0f;
			this.CardCounterBar.SpeedCoef = 5f;
			IsAnimRunning = false;
		}
	}
}
