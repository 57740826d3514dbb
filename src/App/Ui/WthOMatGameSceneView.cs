/*
 * Adds enemy unit slots to the game scene view. Each added button view goes into the next slot in
 * order, and the enemy panel is hidden along with the rest of the game UI.
 */
namespace App.Ui {
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections.Generic;
	

	public class WthOMatGameSceneView : GameSceneView
	{
		public List<RectTransform> EnemyUnitSlots;
		[SerializeField] GameObject pnlEnemyUnits;

		int enemyUnitCnt = 0;

		public void AddEnemyUnit(BattleButtonView view, Vector3 pos)
		{
			// save localScale
			Vector3 scal = view.transform.localScale;
			view.transform.SetParent(EnemyUnitSlots[enemyUnitCnt]);
			view.transform.localScale = scal;
			view.transform.localPosition = pos;
			enemyUnitCnt++;
		}

		public override void HideGameUI ()
		{
			base.HideGameUI();
			pnlEnemyUnits.SetActive(false);
		}
	}
}
