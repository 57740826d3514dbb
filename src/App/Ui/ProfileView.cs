/*
 * Fills the profile labels from a UI context: name, account id, PvP wins, minions killed, cards
 * owned against obtainable cards, level, and XP. The XP bar fill gets a width equal to the level
 * ratio times its current rect width. SetName shows the user's name, falls back to the id when the
 * name is empty, and is also called on name changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;
using Lib.Ui.Comp;
using Lib.Ui.Evt;
using App.Vis;
using App.Db;
using App.Usr;

namespace App.Ui
{
    public class ProfileView : Window
    {
        [SerializeField]
        private Text lblName;
        [SerializeField]
        private Text lblLevel;
        [SerializeField]
        private Text lblAccountTitle;
        [SerializeField]
        private Text lblAccountIDNumber;
        [SerializeField]
        private Text lblUnitKills;
        [SerializeField]
        private Text lblUnitKillsCnt;
        [SerializeField]
        private Text lblPvpBattlesWon;
        [SerializeField]
        private Text lblPvpBattlesWonCnt;
        [SerializeField]
        private Text lblCardsObtained;
        [SerializeField]
        private Text lblCardsObtainedCnt;
        [SerializeField]
        private Text lblXP;
        [SerializeField]
        private Image imgXpBarFill;
        public UiSprite SprCharacter;
        public CButton BtnPromoCode, BtnChangeName, BtnBack;

        public void Init(UiContext context)
        {
            // Counts obtainable units by skipping ids that start with MB_ and units not marked
            // InTheGame. This count is the denominator of the cards label, so 12 owned out of 40
            // gives 12/40.
            var cardsCount = 0;

            foreach (var u in context.User.Data.Units)
            {
                if(u.Key.StartsWith("MB_"))
                    continue;

                if (!u.Value.InTheGame)
                    continue;

                cardsCount++;
            }

            SetName(context.User);

            lblAccountTitle.text = context.TextManager.GetText("STR_ACCOUNT_ID");
            lblAccountIDNumber.text = context.User.Id;
            lblPvpBattlesWon.text = context.TextManager.GetText("STR_BATTLES_WON") + ": ";
            lblPvpBattlesWonCnt.text = context.User.Progress.PvpBattlesWon.ToString();
            lblUnitKills.text = context.TextManager.GetText("STR_MINIONS_DEFEATED") + ": ";
            lblUnitKillsCnt.text = context.User.Progress.MinionsKilled.ToString();
            lblCardsObtained.text = context.TextManager.GetText("STR_CARDS_OBTAINED") + ": ";
            lblCardsObtainedCnt.text = context.User.Cards.Count + "/" + cardsCount;
            // Float division gives a fraction, so 150 of 600 XP gives 0.25. Zero or negative XP
            // gives 0 without dividing.
            var levelRatio = context.User.CurrentXp > 0 ? context.User.CurrentXp / (float)context.User.XpToNextLevel : 0;
            lblLevel.text = context.TextManager.GetText("STR_LEVEL") + ": " + context.User.Level.ToString() + "/" + context.User.Data.Globals.MaxSummonerLevel;

            // At max level the bar is forced full and the max label replaces the XP numbers.
            if (context.User.Level == context.User.Data.Globals.MaxSummonerLevel)
            {
                levelRatio = 1;
                lblXP.text = context.TextManager.GetText("STR_UNIT_PROGRESS_MAX");
            }
            else
            lblXP.text = context.User.CurrentXp + "/" + context.User.XpToNextLevel;

            float width = imgXpBarFill.rectTransform.rect.width;
            var size = imgXpBarFill.rectTransform.sizeDelta;
            // For example, a ratio of 0.25 with a width of 400 sets the fill width to 100.
            size.x = levelRatio * width;
            imgXpBarFill.rectTransform.sizeDelta = size;
        }

        public void SetName(App.Usr.IUser user)
        {
            var name = user.Id;

            if(!string.IsNullOrEmpty(user.Name))
                name = user.Name;

            lblName.text = name;
        }
    }
}
