/*
 * Builds the tutorial part that leads the player to an endless coin mission on the world map. The
 * part starts on a SceneLoaded event matching stepData.Trigger and is gated by a
 * FinishedMissionCondition on Condition1. At start it opens a narrator window, then disables map
 * swiping and cancels the map's automatic actions. When OK is pressed, the text changes, the slot
 * of mission Condition2 is highlighted with a vertically mirrored pointer, and the code waits for
 * a click on that slot. The click selects the mission and opens the versus window. The same click
 * is the end trigger, which removes the highlight, re-enables swiping and closes the narrator. The
 * captured locals narratorController and worldMap carry state from the start actions to the end
 * actions.
 */
using System;
using Lib.Ui.Comp;
using UnityEngine;

namespace App.Tut
{
  public class Part_GoldEndless
  {
    public static Part Create(Lib.Ui.UiContext context, string id, Db.TutorialStep stepData)
    {
      var ret = new Part(id);

      ret.StartTriggers.Add(new Trigger() { Name = Lib.Ui.Evt.Types.SceneLoaded.ToString(), Param = stepData.Trigger });
      var condition = new FinishedMissionCondition(context.User, stepData.Condition1);
      ret.Conditions.Add(condition);

      var highlightAction = new HighlightAction("Pog", string.Empty, context, true, "Slot_" + stepData.Condition2);
      // Only the showing highlight gets the mirrored pointer flag; the removing action is linked
      // to it through ConnectedAction.
      highlightAction.pointerMirroredY = true;
      var dehighlightAction = new HighlightAction("Pog", string.Empty, context, false, "Slot_" + stepData.Condition2);
      dehighlightAction.ConnectedAction = highlightAction;

      WaitForEventAction waitForMissionClick = new WaitForEventAction(Lib.Ui.Evt.Types.Click.ToString(), stepData.Condition2, null);
      // Looks the mission up in the session's Missions by Condition2, so that key must exist. It
      // stores the mission as SelectedMission, then opens the versus window.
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
        paramB.Text = context.TextManager.GetText("STR_TUT_V4_ENDLESCOINSb");
        narratorController.Init(paramB);
      };


      // start narrator
      TAction startNarrator = new TAction();
      startNarrator.PerformAction = () =>
      {
        Ui.NarratorController.Param paramA = new Ui.NarratorController.Param();
        paramA.Type = Ui.NarratorController.NaratorType.DOWN_RIGHT;
        paramA.Emotion = Ui.NarratorController.NaratorEmotion.NEUTRAL;
        paramA.Text = context.TextManager.GetText("STR_TUT_V4_ENDLESCOINSa");
        paramA.UseOkButton = true;
        paramA.TapToContinue = true;
        // The OK callback re-inits the open narrator with the second text, then shows the
        // highlight and starts waiting for the slot click.
        paramA.OkAction = () =>
        {
          narratorWindow2.Perform();
          highlightAction.Perform();
          waitForMissionClick.Perform();
        };

        OpenWindowAction openWindowAction = new OpenWindowAction("TutorialNarratorDown", paramA, context);
        openWindowAction.Perform();

        // The as-cast leaves this null if the opened window's controller is not a
        // NarratorController.
        narratorController = openWindowAction.WindowController as Ui.NarratorController;
      };

      // Remains null if no WorldMap is found, and both map actions then do nothing.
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


      // Here the narrator opens first and the map is locked afterwards.
      ret.StartActions.Add(startNarrator);
      ret.StartActions.Add(startForbidActions);

      // Ending on the Condition2 click means the end actions run on the same click that opens the
      // versus window.
      ret.EndTriggers.Add(new Trigger() { Name = Lib.Ui.Evt.Types.Click.ToString(), Param = stepData.Condition2 });
      ret.EndActions.Add(dehighlightAction);
      ret.EndActions.Add(endAllowActions);
      ret.EndActions.Add(new CloseWindowAction("TutorialNarratorDown", context));

      return ret;
    }
  }
}
