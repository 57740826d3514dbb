/*
 * Builds a DataForUpgrade snapshot of a card at its current level and at the next one, then passes
 * it to the controller's SetDataForUpgrade. Load reads the card from the controller's Param and
 * queries the session data utilities for stars, health, attack, card counts and perks. Move speed
 * and attack speed use the card's current values on both sides, so their addon comes out zero.
 */
using System;
using System.Collections.Generic;
using Lib.Ui;
using System.Linq;

namespace App.Ui
{
	public class HeroLevelUpLoader
	{
		public class DataForUpgrade {
			public string HeroName;
			public string HeroNameAfter;

			public int LevelBefore;
			public int LevelAfter;
			public int StarsBefore;
			public int StarsAfter;
	
			public int HPBefore;
			public int HPAfter;
			public int HPAddon;

			public int AttackBefore;
			public int AttackAfter;
			public int AttackAddon;

			public float MoveSpeedBefore;
			public float MoveSpeedAfter;
			public float MoveSpeedAddon;

			public float AttackSpeedBefore;
			public float AttackSpeedAfter;
			public float AttackSpeedAddon;

			public int CardsRequiredBefore;
			public int CardsRequiredAfter;
			public int CardsCountAfter;

			public bool IsNewPerkUnlocked;
			public int NewPerksLevel;
			public List<string> NewPerks;
			public List<string> NewPerksDesc;
			public App.Vis.Visual VisualBefore;
			public App.Vis.Visual VisualAfter;
		};

		public HeroLevelUpLoader ()
		{
			
		}
		
		public void Load (HeroLevelUpController levelUpCtrl)
		{	
			App.Usr.Data.CardInfo cardInfo = levelUpCtrl.Params.UnitInfo;
			App.Db.IData globalData = Root.Instance.Session.Data;
			
			//Initialize data
			DataForUpgrade data = new DataForUpgrade ();
			data.LevelBefore = levelUpCtrl.Params.UnitInfo.Level;
			data.LevelAfter = levelUpCtrl.Params.UnitInfo.Level + 1;
			data.StarsBefore = globalData.Utils.GetStarsFromLevel (data.LevelBefore, cardInfo.Definition.Rarity);
			data.StarsAfter = globalData.Utils.GetStarsFromLevel (data.LevelAfter, cardInfo.Definition.Rarity);
			// Cards left after paying the copies this level-up needs, e.g. 12 owned with 10
			// required leaves 2.
			data.CardsCountAfter = cardInfo.Count - cardInfo.CopiesRequired;

			data.NewPerksDesc = new List<string>();
			// -1 means no perk unlock was found by the scan below.
			data.NewPerksLevel = -1;
			data.NewPerks = new List<string>();

			// Scans levels from the next one up to, but not including, the rarity's max level. It
			// stops at the first level whose unlocked perks include any not already unlocked at
			// the current level, and NewPerks then holds only those new ids. If nothing is found,
			// NewPerks ends empty.
			for (int i = data.LevelAfter; i < Root.Instance.Session.Data.Globals.GetMaxUnitLevel(cardInfo.Definition.Rarity); i++) {
				data.NewPerks = globalData.Utils.GetUnlockedPerkIds (cardInfo.Definition, i).Except (globalData.Utils.GetUnlockedPerkIds (cardInfo.Definition, data.LevelBefore)).ToList ();
				if (data.NewPerks.Count > 0) {
					// Each new perk's description key becomes localized text, in the same order as
					// NewPerks.
					data.NewPerks.ForEach (x => {
						data.NewPerksDesc.Add (Root.Instance.Text.GetText (globalData.Perks [x].Description));
					});
					data.NewPerksLevel = i;
					break;
				}
			}
			
			// True only when the first new perk comes at the very next level. For example, going
			// from level 4 to 5 with the first new perk at 7 gives NewPerksLevel 7 and false, and
			// the view then shows that perk as a later goal.
			data.IsNewPerkUnlocked = data.NewPerks.Count > 0 && data.NewPerksLevel == data.LevelAfter;

			// Names are built from the card's own Stars and Stars + 1, not from the level-derived
			// star counts above.
			data.HeroName = TextUtils.GetUnitName(cardInfo.Definition.Name, cardInfo.Stars, Root.Instance.Text);
			data.HeroNameAfter = TextUtils.GetUnitName(cardInfo.Definition.Name, cardInfo.Stars + 1, Root.Instance.Text);

			data.HPBefore  = globalData.Utils.ScaleHealth(cardInfo.Definition, data.LevelBefore);
			data.HPAfter = globalData.Utils.ScaleHealth(cardInfo.Definition, data.LevelAfter);
			data.HPAddon = data.HPAfter - data.HPBefore;
			int attackBefore = globalData.Utils.ScaleAttack(cardInfo.Definition, data.LevelBefore);
			int attackAfter = globalData.Utils.ScaleAttack(cardInfo.Definition, data.LevelAfter);

			// Spell cards replace unit attack with skill attack scaling, for both levels.
			if (cardInfo.Definition.UnitType.Equals ("Spell")) {
				attackBefore = globalData.Utils.ScaleSkillAttack(cardInfo.Definition, data.LevelBefore);
				attackAfter = globalData.Utils.ScaleSkillAttack(cardInfo.Definition, data.LevelAfter);
			}

			data.AttackBefore = attackBefore;
			data.AttackAfter = attackAfter;
			data.AttackAddon = data.AttackAfter - data.AttackBefore;
			
			// Speed is shown multiplied by 10, e.g. 1.2 becomes 12.
			data.MoveSpeedBefore = cardInfo.Speed * 10;
			data.MoveSpeedAfter = cardInfo.Speed * 10;
			data.MoveSpeedAddon = data.MoveSpeedAfter - data.MoveSpeedBefore;
			
			float attackSpeed =	UiHelper.GetUnitAttackSpeed (cardInfo);
			data.AttackSpeedBefore = attackSpeed;
			data.AttackSpeedAfter = attackSpeed;
			data.AttackSpeedAddon = data.AttackSpeedAfter - data.AttackSpeedBefore;

			// Copies required at the current level and at the next; the view's counter bar shows
			// them before and after the consume animation.
			data.CardsRequiredBefore = globalData.Utils.GetLevelUpCount (data.LevelBefore, cardInfo.Definition.Rarity);
			data.CardsRequiredAfter = globalData.Utils.GetLevelUpCount (data.LevelAfter, cardInfo.Definition.Rarity);
			
			levelUpCtrl.SetDataForUpgrade (data);
		}	
	}
}
