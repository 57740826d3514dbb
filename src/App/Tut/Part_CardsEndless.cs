/*
 * Builds the tutorial part that walks the player to an endless card mission on the world map. The
 * part starts on a SceneLoaded event whose parameter equals stepData.Trigger, and it also carries
 * a FinishedMissionCondition on the mission named by Condition1. Its start actions lock map
 * swiping and open a narrator window. Pressing OK changes the narrator text, highlights the map
 * slot of mission Condition2 and waits for a click on it. That click opens the versus window for
 * the mission and also fires the end trigger. The end actions remove the highlight, restore
 * swiping and close the narrator window.
 */
using System;
using Lib.Ui.Comp;
using UnityEngine;

namespace App.Tut
{
  public class Part_CardsEndless
  {
    public static Part Create(Lib.Ui.UiContext context, string id, Db.TutorialStep stepData)
    {
      var ret = new Part(id);

      ret.StartTriggers.Add(new Trigger() { Name = Lib.Ui.Evt.Types.SceneLoaded.ToString(), Param = stepData.Trigger });
      var condition = new FinishedMissionCondition(context.User, stepData.Condition1);
      ret.Conditions.Add(condition);

      // Both highlight actions target the object named "Slot_" plus Condition2 and differ only in
      // the boolean. The removing one is linked to the showing one through ConnectedAction.
      var highlightAction = new HighlightAction("Pog", string.Empty, context, true, "Slot_" + stepData.Condition2);
      var dehighlightAction = new HighlightAction("Pog", string.Empty, context, false, "Slot_" + stepData.Condition2);
      dehighlightAction.ConnectedAction = highlightAction;

      WaitForEventAction waitForMissionClick = new WaitForEventAction(Lib.Ui.Evt.Types.Click.ToString(), stepData.Condition2, null);
      // Condition2 is used here as a key into the session's Missions table, so it must name a
      // mission that exists there. The mission is pushed under SelectedMission before the versus
      // window opens.
      waitForMissionClick.EvenAction = () =>
      {
        var missioId = stepData.Condition2;
        Db.Mission mission = Root.Instance.Session.Data.Missions[missioId];
        Root.Instance.PersistentData.PushData(Ui.RCUiConfig.DataKey.SelectedMission, mission);
        Root.Instance.UiManager.WindowManager.OpenWindow(Ui.RCUiConfig.Window.VersusWindow);
      };

      // controller
      Ui.NarratorController narratorController = null;

      // text
      TAction narratorWindow2 = new TAction();
      narratorWindow2.PerformAction = () =>
        {
          Ui.NarratorController.Param paramB = new Ui.NarratorController.Param();
          paramB.Type = Ui.NarratorController.NaratorType.DOWN_RIGHT;
          paramB.Emotion = Ui.NarratorController.NaratorEmotion.GOOD;
          paramB.Text = context.TextManager.GetText("STR_TUT_V4_ENDLESCARDSb");
          narratorController.Init(paramB);
        };


      // start narrator
      TAction startNarrator = new TAction();
      startNarrator.PerformAction = () =>
        {
          Ui.NarratorController.Param paramA = new Ui.NarratorController.Param();
          paramA.Type = Ui.NarratorController.NaratorType.DOWN_RIGHT;
          paramA.Emotion = Ui.NarratorController.NaratorEmotion.NEUTRAL;
          paramA.Text = context.TextManager.GetText("STR_TUT_V4_ENDLESCARDSa");
          paramA.UseOkButton = true;
          paramA.TapToContinue = true;
          // OK reuses the window already open and re-inits it with the second text instead of
          // opening a new one. It then shows the highlight and starts listening for the slot
          // click.
          paramA.OkAction = () =>
          {
            narratorWindow2.Perform();
            highlightAction.Perform();
            waitForMissionClick.Perform();
          };

          OpenWindowAction openWindowAction = new OpenWindowAction("TutorialNarratorDown", paramA, context);
          openWindowAction.Perform();

          // The controller is read after Perform so that it belongs to the window just opened. The
          // as-cast yields null if that controller is not a NarratorController.
          narratorController = openWindowAction.WindowController as Ui.NarratorController;
        };

      // Shared by the start and end actions. It stays null when the scene has no WorldMap, and
      // both actions then leave the map alone.
      global::Map.WorldMap worldMap = null;

      TAction startForbidActions = new TAction();
      startForbidActions.PerformAction = () =>
        {
          worldMap = UnityEngine.Object.FindObjectOfType<global::Map.WorldMap>();
          if (worldMap != null)
          {
            worldMap.SwipeEnabled = false;
            worldMap.CancelAutomaticActions("versuswindow");
          }
        };

      TAction endAllowActions = new TAction();
      endAllowActions.PerformAction = () =>
        {
          if (worldMap != null)
          {
            worldMap.SwipeEnabled = true;
          }
        };


      // The map is locked before the narrator opens.
      ret.StartActions.Add(startForbidActions);
      ret.StartActions.Add(startNarrator);

      // The end trigger listens for the same click on Condition2 that waitForMissionClick handles.
      ret.EndTriggers.Add(new Trigger() { Name = Lib.Ui.Evt.Types.Click.ToString(), Param = stepData.Condition2 });
      ret.EndActions.Add(dehighlightAction);
      ret.EndActions.Add(endAllowActions);
      ret.EndActions.Add(new CloseWindowAction("TutorialNarratorDown", context));

      return ret;
    }
  }
}
