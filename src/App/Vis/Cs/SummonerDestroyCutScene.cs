/*
 * Builds an activity that zooms in by 0.8 over 3.5 seconds when a player unit is in the left third
 * of the view or an enemy unit is in the right third, aiming 10 units outward from its center;
 * otherwise it finishes at once.
 */
using Lib.Act;
using Lib.Ui;
using Lib.Vis;
using UnityEngine;
using App.Battle.Components;

namespace App.Vis.Cs
{
  public class SummonerDestroyCutScene
  {
    public static Activity Create(CutSceneContext context, Visual visual)
    {
      Activity act = new Activity("SummonerDestroyCutScene");
      ICamera cam = context.BattleCamera;
      // The zoom starts during Create itself, before the activity runs.
      float viewportX = cam.ViewportCoord(visual.Poi("center").position).x;
      if (visual.Side == CombatSide.Player && viewportX < 0.33f && viewportX > 0f)
      {
        context.CameraController.Zoom(context.BattleCamera.Zoom - 0.8f, 3.5f, false, visual.Poi("center").position + new Vector3(-10f, 0f, 0f), delegate
        {
          act.Finished = true;
        });
      }
      else if (visual.Side == CombatSide.Enemy && viewportX > 0.66f && viewportX < 1f)
      {
        context.CameraController.Zoom(context.BattleCamera.Zoom - 0.8f, 3.5f, false, visual.Poi("center").position + new Vector3(10f, 0f, 0f), delegate
        {
          act.Finished = true;
        });
      }
      else
      {
        act.Finished = true;
      }
      return act;
    }
  }
}
