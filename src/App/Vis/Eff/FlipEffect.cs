/*
 * Mirrors the owner's Visual when run and mirrors it back when stopped. IsRunning is always true,
 * so the flip holds until something calls Stop, which also destroys the effect.
 */
using UnityEngine;

namespace App.Vis.Eff
{
  public class FlipEffect : BaseEffect
  {
    #region overrides

    protected override void Awake()
    {
      base.Awake();
    }

    public override bool IsRunning()
    {
      return true;
    }
    
    public override void Update()
    {
    }

    public override void Run()
    {
      var unit = Owner.GetComponent<Visual>();
      
      unit.Flip();
    }
    
    public override bool Stop()
    {
      var unit = Owner.GetComponent<Visual>();
      
      unit.Flip();

      Destroy();
      return true;
    }

    #endregion
  }
}
