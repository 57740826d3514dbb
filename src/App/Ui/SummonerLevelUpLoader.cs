/*
 * Collects what the level-up window shows and hands it to the controller. This covers the hero
 * name, the previous and current level, health at both levels from the level table, and the
 * current level's coin, gem and stamina rewards. It also starts loading the player's character
 * model into the view's sprite slot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;
using Lib.Ui.Comp;
using App.Usr.Data;
using App.Db;
using App.Ui;

namespace App.Ui
{
    public class SummonerLevelUpLoader
    {
        public class DataForUpgrade
        {
            public string HeroName;
            public int LevelBefore;
            public int LevelAfter;
            public int HPBefore;
            public int HPAfter;
            public int HPAddon;
            public int Coins;
            public int Gems;
            public int Stamina;
        }

        public void Load(SummonerLevelUpController levelUpCtrl)
        {
            var user = Root.Instance.Session.User;
			var data = Root.Instance.Session.Data;

            var upgradeData = new DataForUpgrade();

            // Clamped so that level 1 compares with itself. For example, level 5 gives 4 to 5,
            // while level 1 gives 1 to 1 with a health addon of zero.
            upgradeData.LevelBefore = Math.Max(1, user.Level - 1);
			upgradeData.LevelAfter = user.Level;
			upgradeData.HeroName = !string.IsNullOrEmpty(user.Name) ? user.Name : Root.Instance.Text.GetText("STR_YOU");
			// UserLevels is indexed from zero, so level N is entry N - 1.
			upgradeData.HPBefore = data.UserLevels[upgradeData.LevelBefore - 1].Health;
			upgradeData.HPAfter = data.UserLevels[upgradeData.LevelAfter - 1].Health;
            upgradeData.HPAddon = upgradeData.HPAfter - upgradeData.HPBefore;
			upgradeData.Coins = user.Data.UserLevels[upgradeData.LevelAfter - 1].SC;
			upgradeData.Gems = user.Data.UserLevels[upgradeData.LevelAfter - 1].HC;
			upgradeData.Stamina = user.Data.UserLevels[upgradeData.LevelAfter - 1].StaminaReward;

            CardInfo info = new CardInfo();

            info.DefinitionId = user.Customization.BodyId;

            levelUpCtrl.StartCoroutine(Root.Instance.AsyncFactory.CreateCharacter(info.DefinitionId, charGo => {
                // The character is drawn 60 above the window canvas's sorting order, on the "UI2"
                // layer when window blurring is on and on "UI" otherwise.
                int limit = levelUpCtrl.GetComponent<Canvas>().sortingOrder;
                string sortingLayerName = Root.Instance.UiManager.WindowManager.UseBlurring ? "UI2" : "UI";
                
                int sortingOrder = limit + 60;
                levelUpCtrl.View.SummonerUiSprite.InsertSprite(charGo, true, sortingOrder, sortingLayerName, new Vector2(0.5f, 0.5f));
            }));

            levelUpCtrl.SetDataForUpgrade(upgradeData);
        }
    }
}
