/*
 * Keeps the main HUD's currency, stamina and XP displays in step with the user. Load stores the
 * controller and user and must run before any other call. Reward animations can hold values back:
 * EnableManualScUpdate hides an amount of soft currency until CoinsPanelBump, and
 * EnableManualXpUpdate freezes the XP bar until XpPanelBump has been called that many times.
 */
using Lib.Ui;
using App.Usr;
using Lib.Res;

namespace App.Ui
{
    public class HudDataLoader
    {
        private MainHudController hudCntr;
        private User user;
        /// <summary>
        /// While manual updates are on, the HUD holds back these amounts until the particle bumps
        /// show them.
        /// </summary>
        private int manualSc;
        private int manualXpBumps;
        
        public void Load(MainHudController hudCntr, User user)
        {
            this.hudCntr = hudCntr;
            this.user = user;
            
            RefreshHUD();
            OnXpChanged(0);
        }

        //---------------------------------------------------------------------

        public void RefreshHUD()
        {
            // Held-back coins are subtracted from the shown soft currency. Example: 500 coins with
            // manualSc 100 show 400 until CoinsPanelBump sets it to 0. Buying stamina is enabled
            // only below the maximum.
            hudCntr.HudView.SetHudValues(user.SoftCurrency - manualSc, user.HardCurrency, user.Stamina.Currency);
            hudCntr.HudView.EnableBuyStamina(user.Stamina.Currency.Value < user.Stamina.Currency.MaxValue);
        }

        //---------------------------------------------------------------------

        public void OnStaminaChanged(int stamina)
        {
            // The shown value is the argument, but the full check reads the user's stored stamina.
            bool staminaFull = user.Stamina.Currency.Value >= user.Stamina.Currency.MaxValue;

            hudCntr.HudView.SetStamina(stamina);
            hudCntr.HudView.EnableBuyStamina(!staminaFull);
        }
        
        //---------------------------------------------------------------------
        
        public void OnXpChanged(int xp)
        {
            // Nothing changes while XP bumps are pending; XpPanelBump calls this again when they
            // run out.
            if (manualXpBumps > 0)
            {
                return;
            }

            UiContext c = Root.Instance.UiManager.Context;
            string levelStr = c.TextManager.GetText("STR_LEVEL") + " " + c.User.Level;
            string xpStr = c.TextManager.GetText("STR_XP") + " " + (float) c.User.CurrentXp + "/" + (float) c.User.XpToNextLevel;
            
            // The bar fraction is current XP over XP to next level, so 250/1000 gives 0.25. Zero
            // XP gives 0, and the maximum level always shows a full bar.
            float percentageAnimationXp = c.User.CurrentXp > 0 ? (float) c.User.CurrentXp / (float) c.User.XpToNextLevel : 0;
            percentageAnimationXp = c.User.Level != c.User.Data.Globals.MaxSummonerLevel
                ? percentageAnimationXp
                : 1;

            hudCntr.HudView.SetXP(levelStr, xpStr, percentageAnimationXp);
        }
    
        //---------------------------------------------------------------------

        public void EnableManualScUpdate(int sc)
        {
            // Only stores the amount; the HUD changes at the next RefreshHUD.
            manualSc = sc;
        }

        public void EnableManualXpUpdate(int bumps)
        {
            manualXpBumps = bumps;
        }

        /// <summary>
        /// The first coin particle to land shows the held-back coins.
        /// </summary>
        public void CoinsPanelBump()
        {
            manualSc = 0;
            RefreshHUD();
        }

        public void GemsPanelBump()
        {
            RefreshHUD();
        }

        /// <summary>
        /// The XP bar is updated when the last of the expected particles lands.
        /// </summary>
        public void XpPanelBump()
        {
            // The counter only counts down from above zero. Example: EnableManualXpUpdate(3)
            // updates the bar on the third bump and ignores later bumps.
            if (manualXpBumps > 0 && --manualXpBumps == 0)
            {
                OnXpChanged(0);
            }
        }
    }
}
