/*
 * Bundles the camera, battle, visual and touch objects that cut-scene builders read while running.
 */
using Lib.Vis;

namespace App.Vis.Cs
{
  public class CutSceneContext
  {
    public CameraController CameraController;

    public ICamera BattleCamera;

    public IBattleSession BattleSession;

    public BattleVisual BattleVisual;

    public TouchManager TouchManager;
  }
}
