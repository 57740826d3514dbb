/*
 * Runs the defeat window. Init reads the battle result and optional chest data, works out the
 * retry cost and which buttons to show, and wires each button to a handler. For PvE, Retry opens
 * the versus window directly. For PvP, it visits the user's inbox for the attack message tied to
 * the stored PvP mission and reopens the versus window with that message. The other buttons load
 * the map scene on a given section and close this window when loading finishes.
 */
using System;
using Lib.Ui;
using Lib;
using Lib.Ui.Comp;
using App.Ui.Data;
using UnityEngine;
using App.Db;
using App.Usr.Data;

namespace App.Ui
{
	public sealed class LoseController : WindowController, Usr.Data.Inbox.IInboxMessageVisitor
	{
		private LoseView loseView;
		private App.Vis.BattleVisual.BattleResult battleResult;
		private App.Db.Cost retryCost;
		/// <summary>
		/// Set just before the inbox visit, so Visit(AttackedMessage) can match messages against
		/// it.
		/// </summary>
		private string pvpBattleId;
		/// <summary>
		/// Filled by the visitor; while it is null, a PvP retry opens nothing.
		/// </summary>
		private App.Usr.Data.Inbox.AttackedMessage attackedMsg;
		private string arenaId;

		public override void Init (object param)
		{
			// The window survives the scene loads its buttons start and is closed by their
			// OnFinished callbacks instead.
			DestroyOnSceneLoad = false;
			var chestData = (Root.Instance.PersistentData.PopData (RCUiConfig.DataKey.ChestData)) as App.Ui.Data.ChestData;
			battleResult = param as App.Vis.BattleVisual.BattleResult;
			loseView = View as LoseView;
			// Default arena, used when no last played arena id is saved.
			arenaId = "ep01_arena01";
			
			if (Root.Instance.DataSaver.HasKey (RCUiConfig.DataKey.LastPlayedArenaId)) {
				arenaId = Root.Instance.DataSaver.GetString (RCUiConfig.DataKey.LastPlayedArenaId);
			}
			
			// Trophies default to 0 without chest data, and LoseView hides the trophy label for 0.
			var trophies = chestData != null ? chestData.Trophies : 0;
			// Starts as an empty cost, and stays empty for PvE when the infinite_stamina
			// experiment passes.
			retryCost = new Db.Cost ();
			
			// PvP retries pay the user's cumulative Retry cost and hide the arena button. PvE
			// retries pay the mission's cost, and the arena button appears only once mission
			// ep01_main15 is finished.
			if (battleResult.Mode == App.Battle.BattleModes.Pvp) {
				retryCost = Context.User.Data.Utils.GetDirectCumulativeCost (Context.User, "Retry");
				loseView.BtnArena.gameObject.SetActive (false);
			} else {
				if (!Root.Instance.Experimentation.Passes ("infinite_stamina")) {
					retryCost = Context.User.Data.Missions [battleResult.BattleId].Cost;
				}
				bool isArenaEnabled = Context.User.IsMissionFinished ("ep01_main15");
				loseView.BtnArena.gameObject.SetActive (isArenaEnabled);
				
				if (isArenaEnabled) {
					loseView.LoadArenaIcon (arenaId, Context);
				}
			}
			
			// The Cards shortcut appears only when some hero is ready to level up.
			loseView.BtnCards.gameObject.SetActive (Context.User.HasHeroReadyToLevelUp ());
			
			loseView.Init (trophies, retryCost);
			loseView.BtnRetry.onClick.AddListener (OnRetryClick);
			loseView.BtnCards.onClick.AddListener (OnCardsClick);
			loseView.BtnShop.onClick.AddListener (OnShopClick);
			loseView.BtnContinue.onClick.AddListener (OnContinueClick);
			loseView.BtnArena.onClick.AddListener (OnArenaClick);
		}

		private void OnRetryClick ()
		{
			if (battleResult.Mode == App.Battle.BattleModes.Pvp) {
				StartPvpBattle ();
			} else {
				StartPveBattle ();
			}
		}
		
		private void StartPveBattle ()
		{
			// If the cost can't be paid, the stamina flow is opened with StartPveBattle itself
			// passed as its callback.
			if (Context.User.CanPay (retryCost)) {
				Root.Instance.UiManager.WindowManager.OpenWindow (RCUiConfig.Window.VersusWindow, 
					null, true, false, false);
			} else {
				HudHelper.OnStaminaClick (Root.Instance.Session.User, "STR_NOT_ENOUGH_STAMINA", StartPveBattle);
			}
		}
		
		private void StartPvpBattle ()
		{
			if (Context.User.CanPay (retryCost)) {
				pvpBattleId = Root.Instance.PersistentData.GetData (RCUiConfig.DataKey.PvpMissionId) as string;
				
				// Visits the inbox with this controller; Visit(AttackedMessage) keeps any message
				// whose mission id matches pvpBattleId.
				Root.Instance.Session.User.Inbox.Accept (this);
				
				if (attackedMsg != null) {
					// Revenge and Retry are opposites: a message where the user was the attacker
					// reopens as a retry, otherwise as revenge.
					Root.Instance.UiManager.WindowManager.OpenWindow (RCUiConfig.Window.VersusWindow, 
						new VersusWindowController.Params () {
						Arena = attackedMsg.Arena,
						Opponent = attackedMsg.Enemy,
						MessageId = attackedMsg.Id,
						Revenge = !attackedMsg.Attacker,
						Retry = attackedMsg.Attacker
					}, true, false, false);
				}
			} else {
				// An unaffordable PvP retry opens the not-enough-resources box, offering the shop
				// through OnShopClick.
				UiMessageBox.OpenNotEnoughResources (retryCost, OnShopClick, null);
			}
		}
		
		private void OnCardsClick ()
		{
			// Cards, Shop and Arena use the same pattern: load the map with the transparent
			// loading transition and close this window only once loading has finished.
			var param = new LoadSceneParam ();
			param.UsedTransition = new LoadSceneParam.Transition (RCUiConfig.Transition.LoadingTransparent);
			param.OnFinished = () => {
				Root.Instance.UiManager.WindowManager.CloseWindow (Name, false);
			};
			param.MainFrameSection = "Cards";
			Root.Instance.UiManager.LoadScene (RCUiConfig.Scene.Map, param);
		}
		
		private void OnShopClick ()
		{
			var param = new LoadSceneParam ();
			param.UsedTransition = new LoadSceneParam.Transition (RCUiConfig.Transition.LoadingTransparent);
			param.OnFinished = () => {
				Root.Instance.UiManager.WindowManager.CloseWindow (Name, false);
			};
			param.MainFrameSection = "Shop";
			Root.Instance.UiManager.LoadScene (RCUiConfig.Scene.Map, param);
		}

		private void OnArenaClick ()
		{
			var param = new LoadSceneParam ();
			param.UsedTransition = new LoadSceneParam.Transition (RCUiConfig.Transition.LoadingTransparent);
			param.OnFinished = () => {
				Root.Instance.UiManager.WindowManager.CloseWindow (Name, false);
			};
			param.MainFrameSection = "Battle";
			// Arena additionally opens the arena window for arenaId, over a background, after the
			// map loads.
			param.OpenWindow = new LoadSceneParam.WindowToOpen () {
				Name = RCUiConfig.Window.ArenaWindow,
				Param = new ArenaContentController.ArenaContentControllerParams () {
					Arena = arenaId
				},
				AddBg = true
			};
			Root.Instance.UiManager.LoadScene (RCUiConfig.Scene.Map, param);
		}

		private void OnContinueClick ()
		{
			if (battleResult.Mode == Battle.BattleModes.Pve) { // Continue to level map
				var param = new LoadSceneParam ();
				param.UsedTransition = new LoadSceneParam.Transition (RCUiConfig.Transition.LoadingTransparent);
				param.OnFinished = () => {
					Root.Instance.UiManager.WindowManager.CloseWindow (Name, false);
				};
				param.MainFrameSection = "Battle";
				Root.Instance.UiManager.LoadScene (RCUiConfig.Scene.Map, param);
			} else { // Continue to arena content
				OnArenaClick ();
			}
		}
		
		#region IInboxMessageVisitor
		public void Visit (App.Usr.Data.Inbox.AttackedMessage message)
		{
			// Compares the stored id string with the message's mission id as text; a later
			// matching message replaces an earlier one.
			if (pvpBattleId.Equals (message.PvpMissionId.ToString ())) {
				attackedMsg = message;
			}
		}
		
		public void Visit (App.Usr.Data.Inbox.DefaultTextMessage message)
		{
			//Nothing to do
		}
		
		public void Visit (App.Usr.Data.Inbox.LocalizedMessage message)
		{
			//Nothing to do
		}

		public void Visit (App.Usr.Data.Inbox.EventMessage message)
		{
			//Nothing to do
		}

		public void Visit (App.Usr.Data.Inbox.ShopOfferMessage message)
		{
			//Nothing to do
		}

		public void Visit (App.Usr.Data.Inbox.TrophyExchangeMessage message)
		{
			//Nothing to do
		}

		public void Visit (App.Usr.Data.Inbox.InviteRewardMessage message)
		{
			//Nothing to do
		}
		#endregion
	}
}
