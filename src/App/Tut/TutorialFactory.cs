/*
 * Maps a tutorial part id to the Create call of the matching Part type, passing the id, UI context
 * and optional step through unchanged. The ids are the ones Tutorial.CheckTutStepState handles,
 * plus RateApp. Any other id leaves tut null, so null is returned.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using App.Db;

namespace App.Tut
{
  public static class TutorialFactory
  {
		/// <summary>
		/// tutStep defaults to null and is passed on as given. Callers must handle a null result,
		/// because an unknown id produces no part.
		/// </summary>
		public static Part CreateTutPart(string id, UiContext context, TutorialStep tutStep = null)
    {				
		  Part tut = null;

      // Ids are compared with exact, case-sensitive string matching.
      switch (id)
      {
        case "UnitSpawn_V2":
          tut = PartV2_UnitSpawn.Create(context, id, tutStep);
          break;
        case "UnitSpawnPractice_V2":
          tut = PartV2_UnitSpawnPractice.Create(context, id, tutStep);
          break;
        case "UnitSpawn2_V2":
          tut = PartV2_UnitSpawn2.Create(context, id, tutStep);
          break;
        case "EnergyUse_V2":
          tut = PartV2_EnergyUse.Create(context, id, tutStep);
          break;
        case "SpellUse_V2":
          tut = PartV2_SpellUse.Create(context, id, tutStep);
          break;
        case "ConsumableUse_V2":
          tut = PartV2_ConsumableUse.Create(context, id, tutStep);
          break;
        case "FirstMission_V2":
          tut = PartV2_FirstMission.Create(context, id, tutStep);
          break;
        // TutOneMission is built by a PartV3 type, while the other onboarding ids use PartV2
        // types.
        case "TutOneMission":
          tut = PartV3_OneMission.Create(context, id, tutStep);
          break;
        case "FreeChest":
          tut = Part_FreeChest.Create(context, id, tutStep);
          break;
        case "UpgradeUnit":
          tut = Part_UpgradeUnit.Create(context, id, tutStep);
          break;
        case "HeroRarityInfo":
          tut = Part_HeroRarityInfo.Create(context, id, tutStep);
          break;
        case "HealerHint":
          tut = Part_HealerHint.Create(context, id, tutStep);
          break;
        case "BoomziHint":
          tut = Part_BoomziHint.Create(context, id, tutStep);
          break;
        case "BarrelHint":
          tut = Part_BarrelHint.Create(context, id, tutStep);
          break;
        case "MortarHint":
          tut = Part_MortarHint.Create(context, id, tutStep);
          break;
        case "RateApp":
          tut = Part_RateApp.Create(context, id, tutStep);
          break;
        case "ArenaUnlocked":
          tut = Part_ArenaUnlocked.Create(context, id, tutStep);
          break;
        case "Swipe":
          tut = Part_Swipe.Create(context, id, tutStep);
          break;
        case "Zoom":
          tut = Part_Zoom.Create(context, id, tutStep);
          break;
        case "ChangeUnit":
          tut = Part_ChangeUnit.Create(context, id, tutStep);
          break;
        case "Episode2Intro":
          tut = Part_Episode2Intro.Create(context, id, tutStep);
          break;
        // The id ShopFreeItems creates Part_FreeShopItems, whose name orders the words differently
        // from the id.
        case "ShopFreeItems":
          tut = Part_FreeShopItems.Create(context, id, tutStep);
          break;
      }

			return tut;
		}
  }
}
