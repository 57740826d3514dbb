/*
 * Matchmaking window for a synchronous PvP battle. Init connects to the battle URL, and after
 * connecting the window listens for BattleUpdated events. A "Filled" battle closes this window and
 * the leaderboard and opens the versus window against the other player. A "Cancelled" battle hides
 * the loader, disconnects and closes the window. The handler is cleared before it is set, and
 * cleared again in OnDestroy.
 */
using System;
using App.Net.Api;
using App.Ui;
using Lib.Ui;
using Newtonsoft.Json.Linq;
using PvpServer.Api;

namespace App.Ui
{
	public class SyncPvpMatchmakerController : WindowController
	{
		public class SyncPvpMatchmakerParams
		{
			public string BattleUrl;
		}

		private SyncPvpMatchmakerView view;

		protected override void Awake ()
		{
			base.Awake ();
			view = View as SyncPvpMatchmakerView;
		}

		public override void Init (object param)
		{
			view.SetStatus (string.Format ("Connecting.."));
			var connectParam = param as SyncPvpMatchmakerParams;
			Root.Instance.Session.PvpServerConnection.Connect (connectParam.BattleUrl, OnConnected);
		}

		private void OnConnected (PvpServerEvent e)
		{
			view.SetStatus ("Waiting for opponent..");

			// The cancel listener is attached only after the connection succeeds.
			view.BtnCancel.onClick.AddListener (OnCancel);

			Root.Instance.Session.PvpServerConnection.ClearHandler (PvpServerEvent.EventType.BattleUpdated);
			Root.Instance.Session.PvpServerConnection.SetHandler (PvpServerEvent.EventType.BattleUpdated, OnBattleUpdated);
		}

		/// <summary>
		/// Grays out the button and shows the loader; the window closes only when the server later
		/// reports the battle as "Cancelled".
		/// </summary>
		private void OnCancel ()
		{
			view.BtnCancel.SetGrayscale (1);
			Root.Instance.UiManager.ShowNetActionLoading (true);
			Root.Instance.Session.User.Actions.CancelSyncPvpMission ((resp) => {
			});
		}

		private void OnBattleUpdated (PvpServer.Api.PvpServerEvent e)
		{
			if (e.Payload ["battle"].Value<string> ("state").Equals ("Filled")) {
				var player1 = Net.UserInfoParser.ParseUserInfo (e.Payload ["battle"].Value<JObject> ("player1"));
				var player2 = Net.UserInfoParser.ParseUserInfo (e.Payload ["battle"].Value<JObject> ("player2"));

				// Whichever payload player is not the local user becomes the opponent, and
				// AsEnemyPlayer is set when the local user is player2.
				var currentPlayerIsP2 = player2.Key.Equals (Root.Instance.Session.UserId);

				Context.WindowManager.CloseWindow (Name, true);
				Context.WindowManager.CloseWindow (RCUiConfig.Window.LeaderboardWindow, true);
				Root.Instance.UiManager.WindowManager.OpenWindow (
					RCUiConfig.Window.VersusWindow, 
					new VersusWindowController.Params () { 
						Arena = "arena",
						Opponent = currentPlayerIsP2 ? player1 : player2,
						Seed = e.Payload ["battle"].Value<int> ("seed"), 
						Sync = true,
						AsEnemyPlayer = currentPlayerIsP2, 
					});
			} else if (e.Payload ["battle"].Value<string> ("state").Equals ("Cancelled")) {
				Root.Instance.UiManager.HideNetActionLoading();
				Root.Instance.Session.PvpServerConnection.Disconnect ();
				Context.WindowManager.CloseWindow (name);
			}
		}

		protected override void OnDestroy ()
		{
			Root.Instance.Session.PvpServerConnection.ClearHandler (PvpServerEvent.EventType.BattleUpdated);
		}
	}
}
