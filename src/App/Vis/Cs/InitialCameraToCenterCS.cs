/*
 * Builds the opening camera activity: it zooms to 100, centres between the horizontal limits at
 * the initial height, then settles the zoom over time.
 */
using Lib.Act;
using Lib.Vis;
using UnityEngine;
using App.Battle.Components;

namespace App.Vis.Cs
{
  public class InitialCameraToCenterCS
  {
    public static Activity Create(CutSceneContext context, float time)
    {
      Activity act = new Activity("InitialCameraToCenter");
      ICamera cam = context.BattleCamera;
      act.RunAction = delegate
      {
        context.CameraController.Zoom(100f, 0f, true, null, null);
        // Adds half the width to XMin, so the target is the midpoint.
        context.CameraController.Move(new Vector3(context.BattleCamera.Limits.XMin + (context.BattleCamera.Limits.XMax - context.BattleCamera.Limits.XMin) / 2f, cam.InitialPos.y, 0f), 0f, true, null);
        // If the zero-time zoom applies at once, the next call reads the raised value and animates
        // back, e.g. 8 to 8.5 and then back to 8 over time.
        context.CameraController.Zoom(context.BattleCamera.Zoom + 0.5f, 0f, false, null, null);
        context.CameraController.Zoom(context.BattleCamera.Zoom - 0.5f, time, false, null, delegate
        {
          act.Finished = true;
        });
      };
      return act;
    }
  }
}
