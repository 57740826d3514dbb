/*
 * Extends the game scene with an enemy unit panel and an enemy energy bar. Init runs the base
 * setup and builds one battle button for each enemy unit button. It then sets the bar's value from
 * the enemy model's energy, sets fixed player names and hides the pause button. HideGameUI also
 * hides the enemy energy bar.
 */
namespace App.Ui {
	using Lib;
	
	
	using UnityEngine;
	using UnityEngine.UI;
	
	using Lib.Ui;
	using Lib.Ui.Comp;
	using Lib.Vis;
	using App.Db;
	using App.Battle;
	using App.Battle.Components;
	using App.Net.Api;

	public class WthOMatGameSceneController : GameSceneController {
		
		public NewEnergyBar EnemyNoCostEnergyBar;

		public override void Init(object param)
		{
			base.Init(param);
			this.InitEnemyUnitPanel();
			this.EnemyNoCostEnergyBar.ReachargableValue = Params.EnemyBattleUiModel.Energy;

			PlayerProfile.playerName.text = "Player1";
			EnemyProfile.playerName.text = "Player2";

            this.gameView.BtnPause.gameObject.SetActive(false);
		}

		private void InitEnemyUnitPanel(){
			// The first enemy button reuses the one already in UnitSlot1, and each later one is a
			// clone of it. Every button goes into the next enemy slot at the base button's local
			// position.
			var baseBtn = this.gameObject.FindDeep("EnemyUnitPanel").FindDeep("UnitSlot1").FindDeep("Unit").GetComponent <BattleButtonController>();

			var battleButtons = Params.EnemyBattleUiModel;
			for (int i = 0; i < battleButtons.UnitButtons.Count; i++) {
				var btn = battleButtons.UnitButtons[i];
				UnitStats stats = this.Params.BattleLogic.Lookup.Stats[btn.Entity];
				UnitDefinition unitDef = Root.Instance.Session.Data.Units[stats.Id];
				
				BattleButtonController btnCntr = null;
				
				if (i == 0) {
					btnCntr = baseBtn;
				} else {
					btnCntr = Instantiate(baseBtn.gameObject).GetComponent<BattleButtonController>();
				}
				btnCntr.View.Button.name = "BtnUnit_" + i;
				btnCntr.View.SetLevel(Root.Instance.Text.GetText("STR_LEVEL") + " " + stats.Level);
				btnCntr.InjectUiContext(Context);
				btnCntr.Init(new BattleButtonController.Param {
					BattleButton = battleButtons.UnitButtons [i],
					PrototypePath = "Prefabs/Battle/Units/UiPrototypes/"
				});
				btnCntr.View.SetRarity(unitDef.Rarity);
				// Each enemy button is added to allButton, and its use events go to OnUnitUse.
				btnCntr.UseAction += this.OnUnitUse;
				this.allButton.Add (btnCntr);
				((WthOMatGameSceneView)this.gameView).AddEnemyUnit (btnCntr.View, baseBtn.gameObject.transform.localPosition);
			}
		}

		protected override void HideGameUI()
		{
			base.HideGameUI();
			this.EnemyNoCostEnergyBar.gameObject.SetActive(false);
		}
	}
}
