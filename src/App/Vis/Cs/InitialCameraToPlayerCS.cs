/*
 * Builds the opening camera activity: it zooms to 4, places the camera at the horizontal limit
 * XMin at the initial height, then eases the zoom back by 0.5 over time.
 */
using Lib.Act;
using Lib.Vis;
using UnityEngine;
using App.Battle.Components;

namespace App.Vis.Cs
{
  public class InitialCameraToPlayerCS
  {
    public static Activity Create(CutSceneContext context, float time)
    {
      Activity act = new Activity("InitialCameraToPlayer");
      ICamera cam = context.BattleCamera;
      act.RunAction = delegate
      {
        context.CameraController.Zoom(4f, 0f, true, null, null);
        // Uses XMin alone, unlike the centred variant.
        context.CameraController.Move(new Vector3(cam.Limits.XMin, cam.InitialPos.y, 0f), 0f, true, null);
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
