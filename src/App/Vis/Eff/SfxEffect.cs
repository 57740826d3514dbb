/*
 * Leaves Awake and Run to BaseEffect unchanged and reports itself finished as soon as it is asked.
 */
using Lib.Vis;
using UnityEngine;

namespace App.Vis.Eff
{
  public class SfxEffect : BaseEffect
  {
    protected override void Awake()
    {
      base.Awake();
    }

    public override bool IsRunning()
    {
      return false;
    }

    public override void Run()
    {
      base.Run();
    }
  }
}
