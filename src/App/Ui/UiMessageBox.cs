/*
 * Static shortcuts that fill a parameter object and open a named window through the UI manager: a
 * plain message, a chest reward, a yes/no confirmation, and a not-enough-resources question. The
 * chest reward path first pushes the reward as chest data into persistent data. Unless a confirm
 * action is supplied, the resources prompt sends the player to the shop.
 */
using System;
using Lib.Res;
using App.Db;
using Lib.Ui;
using UnityEngine;

namespace App.Ui
{
    public static class UiMessageBox
    {
        public static void OpenMessage(string title, string message, Action onConfirm = null, bool closeImmediately = true, MessageController.FontType fontType = MessageController.FontType.LATO)
        {
            MessageController.MessageParams mCntr = new MessageController.MessageParams();
            mCntr.Title = title;
            mCntr.Message = message;
            mCntr.OnConfirmClick = onConfirm;
            mCntr.CloseImmediately = closeImmediately;
            mCntr.FontType = fontType;

            Root.Instance.UiManager.WindowManager.OpenWindow("MessageWindow", mCntr, true, true, false);
        }

        /// <summary>
        /// Opens the chest reward window on a reward; the chest shown is chestVisual.
        /// </summary>
        public static void OpenNewChestWindow(Reward reward, string chestVisual, ChestRewardController.ChestParams chestParams)
        {
            // The reward's units, soft and hard currency, trophies and experience are copied into
            // the chest data alongside the visual name.
            var chestData = new Data.ChestData { ChestVisual = chestVisual, Drops = reward.Units, SC = reward.Soft, HC = reward.Hard, Trophies = reward.Trophies, UserXp = reward.Experience };
            // Pushed under the ChestData key before the window is opened.
            Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.ChestData, chestData, true);
            Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.ChestRewardWindow, chestParams);
        }

        public static void OpenYesNoMessage(string message, Action onYes)
        {
            var param = new ConfirmationController.Param { Text = message, OkAction = onYes };
            Root.Instance.UiManager.WindowManager.OpenWindow("ConfirmationWindow", param);
        }

        public static void OpenNotEnoughResources(Cost cost, Action onConfirm = null, Action onCancel = null)
        {
			ITextManager textMngr = Root.Instance.Text;
			IWindowManager windowMngr = Root.Instance.UiManager.WindowManager;
            // Any hard cost counts as a gem shortage; otherwise the prompt is about coins. For
            // example, a cost of 0 hard and 500 soft shows the coins warning.
            bool notEnoughHardCurrency = cost.Hard > 0;

            string result = notEnoughHardCurrency ? "STR_WARNING_NOT_ENOUGH_GEMS" : "STR_WARNING_NOT_ENOUGH_COINS";

            var param = new QuestionController.QuestionParams
            {
                ID = QuestionDefs.QuestionID.Q_NOT_ENOUGH_RESOURCES,
                LblQuestion = textMngr.GetText(result),
                OnConfirm = onConfirm != null ? onConfirm : () => { 
					
					// The default confirm closes every window. Away from the map it loads the map
					// scene with the splash transition and the "Shop" section; on the map it opens
					// the shop tab for gems or coins.
					windowMngr.CloseAllWindows(); 

                    if(!Root.Instance.UiManager.CurrentScene().Equals(RCUiConfig.Scene.Map))
                    {
                        var pars = new LoadSceneParam();
                        pars.UsedTransition = new LoadSceneParam.Transition(RCUiConfig.Transition.LoadingWithSplash);
                        pars.MainFrameSection = "Shop";
                        Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.Map, pars);
                    }else
                    {
                        string tabContent = notEnoughHardCurrency ? ShopContentLoader.GemsCategory : ShopContentLoader.CoinsCategory;
                        HudHelper.OpenShop(tabContent);
                    }
                },
                OnCancel = onCancel
            };
			windowMngr.OpenWindow("NotEnoughResourcesWindow", param, true, false, false);
        }
    }
}
