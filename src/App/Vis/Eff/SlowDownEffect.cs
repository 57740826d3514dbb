/*
 * Acts once, when run on an owner flagged for intro whose name is not in IntroUnits. A
 * slowDownCoef of exactly 1 resumes the battle session and records and saves the unit; any other
 * value becomes the battle speed. IsRunning reports finished at once.
 */
using UnityEngine;

namespace App.Vis.Eff
{
  public class SlowDownEffect : BaseEffect
  {
    [SerializeField]
    private float slowDownCoef;

    public override bool IsRunning()
    {
      return false;
    }

    public override void Run()
    {
      var owner = Owner.GetComponent<Visual>();
    
      if(owner != null)
      {
        var customData = owner.Prototype.GetCustomData("intro");
        if(customData != null && customData.Value == "true" &&
           !owner.context.BattleVis.IntroUnits.Units.Exists((x) => { return x == owner.Prototype.name; }))
        {
          if(this.slowDownCoef == 1f)
          {
            this.Context.BattleSession.Resume();
            
            owner.context.BattleVis.IntroUnits.Units.Add(owner.Prototype.name);
            owner.context.BattleVis.IntroUnits.Save();
          }
          else
          {
            this.Context.BattleSession.SetBattleSpeed(this.slowDownCoef);
          }
        }
      }
    }
    
  }
  
}
