/*
 * Runs the victory reward screen. Init takes the reward data, works out the XP bar's starting
 * level and fill, wires the buttons and starts RunAnimSequence. That coroutine counts up each
 * nonzero reward in turn (XP, coins, gems, trophies) and then reveals the buttons.
 * SkipAnimSequence zeroes the stage timers and writes the final totals. OnOkClick uses the
 * pre-reward level stored by SetXpBar to open the level-up window in place of loading the map when
 * the user's level has changed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

using App.Db;
using App.Battle;
using App.Vis;
using App.Ui.Data;

namespace App.Ui
{
    public class WinEndlessController : Lib.Ui.WindowController
    {
		[SerializeField]
		private UnitXpBarController playerXpBarController;

		[SerializeField]
		private float coinsCntAnimTimer = 2f;
		[SerializeField]
		private float xpTrophyCntAnimTimer = 1f;
		[SerializeField]
		private float bumpAnimTimer = 1.5f;
		[SerializeField]
		private float fadeOutAnimTimer = 0.5f;

		private WinParams winParams;
		private int tmpPlayerLevel;
		private Coroutine currentWaitCoroutine;
		private LTDescr tweenCounter;
		private bool skipSequence;

		public ChestData RewardData { get; private set; }
		public WinEndlessView WinEndlessView { get; private set; }

		public override void Init(System.Object param)
		{
			// Important
			DestroyOnSceneLoad = false;

			WinEndlessView = View as WinEndlessView;
			int canvasOrder = gameObject.GetComponent<Canvas>().sortingOrder;
			Layers.SetCanvasLayersOrder(WinEndlessView.contentPanel, canvasOrder);

			WinEndlessView.Initialize();
			winParams = param as WinParams;
			// A ChestData must be stored under this key before Init, since SetXpBar, which runs
			// next, and the sequence both read RewardData without a check.
			RewardData = Root.Instance.PersistentData.PopData(RCUiConfig.DataKey.ChestData) as ChestData;

			// SetXpBar must follow the RewardData assignment, and it stores the pre-reward level
			// that CheckIfLevelUp compares later.
			SetXpBar();

			if(WinEndlessView.BtnOK != null) {
				WinEndlessView.BtnOK.onClick.AddListener(() => {
					OnOkClick(true);
				});
			}

			if(WinEndlessView.BtnMap != null) {
				WinEndlessView.BtnMap.onClick.AddListener(() => {
					OnOkClick(false);
				});
			}

			if(WinEndlessView.BtnSkipSequence != null) {
				WinEndlessView.BtnSkipSequence.onClick.AddListener(() => {
					SkipAnimSequence();
				});
			}

			StartCoroutine(RunAnimSequence());
		}

		public void OnOkClick(bool goToNextMission)
		{
			WinEndlessView.StopAnimsAndParticles();
			// Non-PvP results and PvP fought in the map arena go to the map's Battle section, with
			// automatic actions cancelled when the map button was chosen. Other PvP results go to
			// CRArena for the next mission and to Battle otherwise.
			if(winParams.BattleResult.Mode != BattleModes.Pvp
				|| winParams.BattleResult.ArenaId == Root.Instance.Session.User.Data.Globals.MapArena) {
				Lib.Ui.LoadSceneParam loadParams = new Lib.Ui.LoadSceneParam();
				// A level change opens the level-up window instead, and no scene is loaded from
				// here.
				if (!CheckIfLevelUp(goToNextMission)) {
					loadParams.UsedTransition = new Lib.Ui.LoadSceneParam.Transition(RCUiConfig.Transition.LoadingTransparent);
					loadParams.OnFinished = () => {
						// Init cleared DestroyOnSceneLoad, so the window survives the scene load
						// and is closed here only once loading has finished.
						Root.Instance.UiManager.WindowManager.CloseWindow(Name, false);
					};
					loadParams.MainFrameSection = "Battle";
					if(!goToNextMission) {
						loadParams.Data = new Dictionary<string, string>(){{ "CancelAutomaticActions", "versuswindow" }};
					}

					// Hiding the buttons stops a further click from starting a second load while
					// this one runs.
					WinEndlessView.pnlButtons.SetActive(false);
					Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.Map, loadParams);
				}
			} else if (!CheckIfLevelUp(goToNextMission)) {
				Lib.Ui.LoadSceneParam loadParams = new Lib.Ui.LoadSceneParam();
				loadParams.UsedTransition = new Lib.Ui.LoadSceneParam.Transition(RCUiConfig.Transition.LoadingTransparent);
				loadParams.OnFinished = () => {
					Root.Instance.UiManager.WindowManager.CloseWindow(Name, false);
				};
				loadParams.MainFrameSection = goToNextMission ? "CRArena" : "Battle";
				WinEndlessView.pnlButtons.SetActive(false);

				Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.Map, loadParams);
			}
		}

		// Run Reward animation
		private IEnumerator RunAnimSequence()
		{
			// rewardSteps counts the nonzero rewards. Each stage decrements it and plays RewardOut
			// only while more than one remains, so the last stage stays on screen. Example: XP 50,
			// coins 0, gems 0 and trophies 10 give 2; XP fades out and leaves 1, and then the
			// trophies stay.
			int rewardSteps = 0;
			if (RewardData.UserXp > 0) {	rewardSteps++;	}
			if (RewardData.SC > 0) {	rewardSteps++;	}
			if (RewardData.HC > 0) {	rewardSteps++;	}
			if (RewardData.Trophies > 0) {	rewardSteps++; }

			yield return new WaitForSeconds(0.5f);

			if(RewardData.UserXp > 0) {
				WinEndlessView.pnlXp.SetActive(true);

				WinEndlessView.XpParticlePool.ParticleCount = RewardData.UserXp;
				WinEndlessView.XpParticlePool.OnParticleFinish = () => OnParticleFinishBump();
				WinEndlessView.XpParticlePool.Emit();

				playerXpBarController.StartAnimation();
				// The tween drives SetXp from 0 to the reward over the same time as the wait
				// below, so the bump plays when the counter reaches its total.
				tweenCounter = LeanTween.value(gameObject, 0, (float)RewardData.UserXp, xpTrophyCntAnimTimer).setOnUpdate(WinEndlessView.SetXp);

				// Each wait reads its timer field when it starts, so after SkipAnimSequence every
				// later wait in this sequence starts with zero.
				currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start(xpTrophyCntAnimTimer));
				yield return currentWaitCoroutine;

				WinEndlessView.xpAnimator.SetTrigger("RewardBump");
				WinEndlessView.labelXpAnimator.SetTrigger("Bump");
				WinEndlessView.ShowBlinkEffect();

				currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start(bumpAnimTimer));
				yield return currentWaitCoroutine;

				if(rewardSteps > 1) {
					WinEndlessView.xpAnimator.SetTrigger("RewardOut");

					currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start(fadeOutAnimTimer));
					yield return currentWaitCoroutine;
				}

				rewardSteps--;
			}

			if(RewardData.SC > 0) {
				WinEndlessView.pnlCoins.SetActive(true);

				WinEndlessView.CoinsParticlePool.ParticleCount = RewardData.SC;
				WinEndlessView.CoinsParticlePool.OnParticleFinish = () => OnParticleFinishBump();
				WinEndlessView.CoinsParticlePool.Emit();

				tweenCounter = LeanTween.value(gameObject, 0, (float)RewardData.SC, coinsCntAnimTimer).setOnUpdate(WinEndlessView.SetCoins);

				currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start(coinsCntAnimTimer));
				yield return currentWaitCoroutine;

				WinEndlessView.coinAnimator.SetTrigger("RewardBump");
				WinEndlessView.labelCoinAnimator.SetTrigger("Bump");
				WinEndlessView.ShowBlinkEffect();

				currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start(bumpAnimTimer));
				yield return currentWaitCoroutine;

				if(rewardSteps > 1) {
					WinEndlessView.coinAnimator.SetTrigger("RewardOut");

					currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start(fadeOutAnimTimer));
					yield return currentWaitCoroutine;
				}

				rewardSteps--;
			}

			if (RewardData.HC > 0) {
				WinEndlessView.pnlGems.SetActive(true);

				WinEndlessView.GemsParticlePool.ParticleCount = RewardData.HC;
				WinEndlessView.GemsParticlePool.OnParticleFinish = () => OnParticleFinishBump();
				WinEndlessView.GemsParticlePool.Emit();

				tweenCounter = LeanTween.value(gameObject, 0, (float)RewardData.HC, xpTrophyCntAnimTimer).setOnUpdate(WinEndlessView.SetGems);

				currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start(xpTrophyCntAnimTimer));
				yield return currentWaitCoroutine;

				WinEndlessView.GemAnimator.SetTrigger("RewardBump");
				WinEndlessView.labelGemAnimator.SetTrigger("Bump");
				WinEndlessView.ShowBlinkEffect();

				currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start(bumpAnimTimer));
				yield return currentWaitCoroutine;

				if(rewardSteps > 1) {
					WinEndlessView.GemAnimator.SetTrigger("RewardOut");

					currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start(fadeOutAnimTimer));
					yield return currentWaitCoroutine;
				}

				rewardSteps--;
			}

			if (RewardData.Trophies > 0) {
				WinEndlessView.pnlTrophies.SetActive(true);

				WinEndlessView.TrophiesParticlePool.ParticleCount = RewardData.Trophies;
				WinEndlessView.TrophiesParticlePool.OnParticleFinish = () => OnParticleFinishBump();
				WinEndlessView.TrophiesParticlePool.Emit();

				tweenCounter = LeanTween.value(gameObject, 0, (float)RewardData.Trophies, xpTrophyCntAnimTimer).setOnUpdate(WinEndlessView.SetTrophies);

				currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start(xpTrophyCntAnimTimer));
				yield return currentWaitCoroutine;

				WinEndlessView.trophiesAnimator.SetTrigger("RewardBump");
				WinEndlessView.labelTrophyAnimator.SetTrigger("Bump");
				WinEndlessView.ShowBlinkEffect();

				currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start(bumpAnimTimer));
				yield return currentWaitCoroutine;

				if(rewardSteps > 1) {
					WinEndlessView.trophiesAnimator.SetTrigger("RewardOut");

					currentWaitCoroutine = StartCoroutine(WaitCoroutine.Start(fadeOutAnimTimer));
					yield return currentWaitCoroutine;
				}

				rewardSteps--;
			}
		   
			WinEndlessView.pnlButtons.SetActive(true);
			WinEndlessView.BtnSkipSequence.gameObject.SetActive(false);
			yield return 0;
		}

		/// <summary>
		/// Called whenever a particle pool reports a finish, it bumps the profile and plays the
		/// LevelUp sound.
		/// </summary>
		private void OnParticleFinishBump()
		{
			WinEndlessView.profileAnimator.SetTrigger("Bump");
			Root.Instance.Sound.PlaySfx("LevelUp");
		}

		private void SkipAnimSequence()
		{
			skipSequence = true;
			if(tweenCounter != null) {
				// Only the latest tween is held, so only the counter that is running now is
				// cancelled; the Set calls below write every total directly.
				LeanTween.cancel(tweenCounter.uniqueId);
			}

			// The stages not yet started still emit particles and fire their triggers, but with
			// zero durations.
			coinsCntAnimTimer = 0f;
			xpTrophyCntAnimTimer = 0f;
			bumpAnimTimer = 0f;
			fadeOutAnimTimer = 0f;

			WaitCoroutine.WaitDuration = 0f;

			WinEndlessView.BtnSkipSequence.gameObject.SetActive(false);

			WinEndlessView.SetCoins(RewardData.SC);
			WinEndlessView.SetXp(RewardData.UserXp);
			WinEndlessView.SetTrophies(RewardData.Trophies);
			WinEndlessView.SetGems(RewardData.HC);
		}

		private bool CheckIfLevelUp(bool goToNextMission) {
			// tmpPlayerLevel is the level before this reward, set by SetXpBar. At the maximum
			// level it equals the current level, so no level-up is reported.
			if(tmpPlayerLevel > 0 && tmpPlayerLevel != Context.User.Level) {
				SummonerLevelUpController.OpenAfter levelUpParam = SummonerLevelUpController.OpenAfter.PVE;

				// The window opens with PVP only when the battle was in the first arena and the
				// next mission was chosen; otherwise it opens with PVE.
				if(winParams.BattleResult.ArenaId == App.Map.Arena.FIRST_ARENA && goToNextMission) {
					levelUpParam = SummonerLevelUpController.OpenAfter.PVP;
				}

				Context.WindowManager.OpenWindow(RCUiConfig.Window.NewSummonerLevelUpWindow, levelUpParam, true);
				return true;
			}

			return false;
		}

		// Initialize bar with current xp and level progress
		private void SetXpBar()
		{
			playerXpBarController.InjectUiContext(Context);
			int earnedXP = RewardData.UserXp;
			tmpPlayerLevel = Context.User.Level;
			if(tmpPlayerLevel < Context.User.Data.Globals.MaxSummonerLevel) {
				// Walks back from the current level. total starts as earned XP minus the XP held
				// now; while it is positive, the level drops (never below 1) and that level's
				// XPNeeded, at index level minus 1, is subtracted. Example: level 5, CurrentXp 30
				// and earned 100 give 70, then level 4 with XPNeeded 200 gives -130, so the bar
				// starts at level 4 with 130. With earned 10 the loop is skipped and the value is
				// 20.
				int total = earnedXP;
				total -= Context.User.CurrentXp;
				while (total > 0) {
					if(tmpPlayerLevel - 1 >= 1) {
						tmpPlayerLevel--;
					}

					total -= Context.User.Data.UserLevels[tmpPlayerLevel - 1].XPNeeded;
				}
				total = Mathf.Abs(total);

				WinEndlessView.SetLevel(Context.TextManager.GetText("STR_LEVEL") + " " + tmpPlayerLevel);

				playerXpBarController.Init(total, earnedXP, tmpPlayerLevel);
				if(earnedXP > 0) {
					playerXpBarController.OnLevelUp = (level) => OnLevelUp(level);
					playerXpBarController.OnFinished = () => OnXpBarFinished();
				}
			} else {
				playerXpBarController.SetFullBar();
				WinEndlessView.SetLevel(Context.TextManager.GetText("STR_LEVEL") + " " + Context.User.Data.Globals.MaxSummonerLevel);
			}
		}

		private void OnLevelUp(int level)
		{
			WinEndlessView.SetLevel(Context.TextManager.GetText("STR_LEVEL") + " " + level);

			// Deactivating and then reactivating the effect object restarts its Animator from the
			// default state, so the effect replays for each level reached.
			WinEndlessView.playerProfileFxAnimator.gameObject.SetActive(false);
			WinEndlessView.playerProfileFxAnimator.gameObject.SetActive(true);
		}

		private void OnXpBarFinished()
		{
		}

		public class WinParams
		{
			/// <summary>
			/// OnOkClick and CheckIfLevelUp read this for the battle mode and arena. Init takes it
			/// from its param with as, so a param of another type leaves winParams null.
			/// </summary>
			public App.Vis.BattleVisual.BattleResult BattleResult;
		}
    }
}
