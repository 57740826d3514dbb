namespace App.Ui
{
	using System;
	using Lib.Ui;
	using Lib.Ui.Comp;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Hud helper.
	/// </summary>
	public static class HudHelper
	{
		/// <summary>
		/// Handles the stamina click.
		/// </summary>
		/// <param name="user">User.</param>
		/// <param name="qText">Q text.</param>
		/// <param name="onConfirm">On confirm.</param>
		public static void OnStaminaClick(App.Usr.User user, string qText = "", Action onConfirm = null)
		{
			// A full stamina bar opens no prompt, so neither the confirm nor the cancel action
			// runs.
			if (user.Stamina.Currency.Value == user.Stamina.Currency.MaxValue)
			{
				return;
			}

			// Default localization key. A non-empty qText replaces it, and either key gets the
			// cost filled into its "value" placeholder.
			string stininaText = "STR_QUESTION_STAMINA_REFILL";

			if (!string.IsNullOrEmpty(qText))
			{
				stininaText = qText;
			}

			var staminaCost = user.Data.Utils.GetStaminaCost(user);

			var txt = Root.Instance.UiManager.Context.TextManager.GetText(stininaText, "value", staminaCost.Hard.ToString());

			QuestionDefs.QuestionID qID = QuestionDefs.QuestionID.Q_REFILL_STAMINA;
			// Closing the refill prompt without buying asks for notification permission, so the
			// player can be told once stamina refills.
			Action cAction = new Action(() =>
				{
					Root.Instance.NotificationManager.PromptForNotificationPermission(App.Notif.NotificationManager.PromptReason.Stamina);
				});

			var param = new QuestionController.QuestionParams
			{
				ID = qID,
				LblQuestion = txt,
				OnCancel = cAction,
				OnConfirm = onConfirm,
				CostParam = staminaCost
			};


			// The window name must match the registered QuestionWindow. The confirm action is
			// passed through unchanged and may be null.
			Root.Instance.UiManager.Context.WindowManager.OpenWindow("QuestionWindow", param);
		}

		/// <summary>
		/// Opens the shop.
		/// </summary>
		/// <param name="category">Category.</param>
		public static void OpenShop(string category)
		{
			var frameCntr = Root.Instance.UiManager.GetController<MainFrameController>();
			// Highlight the shop tab before closing windows, so the frame already shows the shop
			// as active when any windows on top are gone.
			frameCntr.SetButtonActive("Shop");

			Root.Instance.UiManager.WindowManager.CloseAllWindows();

			var cntr = frameCntr.MiddleContent<ShopContentController>();

			// The middle content may not be a shop controller yet. In that case no scroll is
			// requested and the shop opens at its default position.
			if (cntr != null)
			{
				cntr.SetScrollToCategory(category);
			}
		}

		/// <summary>
		/// Holds the HUD coin count back by the coins just gained until the coin particles reach
		/// it. The index is the bought item's place, which only sets the callers' particle count.
		/// </summary>
		public static void EnableManualScUpdate(int sc, int index)
		{
			HudDataLoader loader = GetHudDataLoader();
			if (loader != null)
			{
				loader.EnableManualScUpdate(sc);
			}
		}

		/// <summary>
		/// Holds the HUD XP bar until the given number of XP particles have reached it; the XP
		/// gained is shown when the bar is read again after the last one.
		/// </summary>
		public static void EnableManualXpUpdate(int xp, int bumps)
		{
			HudDataLoader loader = GetHudDataLoader();
			if (loader != null)
			{
				loader.EnableManualXpUpdate(bumps);
			}
		}

		private static HudDataLoader GetHudDataLoader()
		{
			var frameCntr = Root.Instance.UiManager.GetController<MainFrameController>();
			var hud = frameCntr != null ? frameCntr.Hud<MainHudController>() : null;
			return hud != null ? hud.HudDataLoader : null;
		}
	}
}
