/*
 * Starts the important-moment cut scene for the owner Visual when its prototype has intro custom
 * data of "true" and its name is not yet in the IntroUnits list. It does not add the name itself,
 * and it reports itself finished at once.
 */
using UnityEngine;

namespace App.Vis.Eff
{
  public class ImportantMomentCSEffect : BaseEffect
  {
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
          App.Vis.Cs.ImportantMomentCutScene.Create(this.Context.BattleEnv.cutSceneContext, this.Context.BattleEnv.CutSceneActivityManager, this.Owner.GetComponent<Visual>()).Run(this.Context.BattleEnv.CutSceneActivityManager);
        }
      }
    }
    
    public override bool Stop()
    {
      return true;
    }
  }
}
