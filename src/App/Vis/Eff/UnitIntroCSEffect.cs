/*
 * Runs an intro sequence for a unit flagged for intro that is not yet in IntroUnits, optionally
 * only on the player side. Three countdowns, set up by Run and ticked in Update, fire the cut
 * scene, a slowdown or pause, and a resume. IsRunning stays true until all three have fired; for
 * any other unit Run marks them all done, so the effect ends at once.
 */
using UnityEngine;

namespace App.Vis.Eff
{
  public class UnitIntroCSEffect : BaseEffect
  {
    public float AnimatedIntroTimeOffset;
    public float SlowDownTimeOffset;
    public float SlowUpTimeOffset;
    public float SlowDownCoef;

    public bool PlayerOnly;
    
    public bool AnimatedIntroRelative;
    public bool SlowDownTimeOffsetRelative;
    public bool SlowUpTimeOffsetRelative;
    
    private bool AnimatedIntroStarted = false;
    private bool SlowDownStarted = false;
    private bool SlowUpStarted = false;
    
    private Visual visual;
    private Animator visualAnimator;
    
    public override bool IsRunning()
    {
      return !AnimatedIntroStarted || !SlowDownStarted || !SlowUpStarted;
    }
    
    public override void Run()
    {
      this.visual = Owner.GetComponent<Visual>();
      
      bool printCutSceneLabel = false;

      if(this.visual != null)
      {
        var customData = this.visual.Prototype.GetCustomData("intro");
        if(customData != null && customData.Value == "true" &&
           !this.visual.context.BattleVis.IntroUnits.Units.Exists((x) => { return x == this.visual.Prototype.name; }))
        {
          if(!this.PlayerOnly || (this.PlayerOnly && this.visual.Side == Battle.Components.CombatSide.Player))
          {
            printCutSceneLabel = true;
            this.visualAnimator = this.visual.GetComponent<Animator>();
          }
        }
      }

      AnimatedIntroStarted = SlowDownStarted = SlowUpStarted = !printCutSceneLabel;
    }
    
    public override void Update()
    {
      if(!AnimatedIntroStarted)
      {
        // A relative countdown ticks at the Animator's speed, e.g. an offset of 1 with speed 0.5
        // takes two seconds. The public offsets are used up in place, and Run does not reset them.
        AnimatedIntroTimeOffset -= (AnimatedIntroRelative) ? Time.deltaTime * visualAnimator.speed :  Time.deltaTime;
        if(AnimatedIntroTimeOffset < 0)
        {
          App.Vis.Cs.ImportantMomentCutScene.Create(this.Context.BattleEnv.cutSceneContext, this.Context.BattleEnv.CutSceneActivityManager, this.Owner.GetComponent<Visual>()).Run(this.Context.BattleEnv.CutSceneActivityManager);
          AnimatedIntroStarted = true;
          
          // Recording and saving the name stops this effect and the other effects that check
          // IntroUnits from firing again for the same prototype.
          this.visual.context.BattleVis.IntroUnits.Units.Add(this.visual.Prototype.name);
          this.visual.context.BattleVis.IntroUnits.Save();
        }
      }
      
      if(!SlowDownStarted)
      {
        SlowDownTimeOffset -= (SlowDownTimeOffsetRelative) ? Time.deltaTime * visualAnimator.speed :  Time.deltaTime;
        if(SlowDownTimeOffset < 0)
        {
          // A coefficient of 0 pauses the session instead of setting a battle speed of zero.
          if(SlowDownCoef != 0)
          {
            this.Context.BattleSession.SetBattleSpeed(SlowDownCoef);
          }
          else
          {
            this.Context.BattleSession.Pause(false);
          }
          
          SlowDownStarted = true;
        }

      }
      
      if(!SlowUpStarted)
      {
        // The three countdowns are independent, so the order in which they fire comes only from
        // the configured offsets.
        SlowUpTimeOffset -= (SlowUpTimeOffsetRelative) ? Time.deltaTime * visualAnimator.speed :  Time.deltaTime;
        if(SlowUpTimeOffset < 0)
        {
          this.Context.BattleSession.Resume();
          SlowUpStarted = true;
        }
      }
    }
    
    public override bool Stop()
    {
      return true;
    }
    
  }
  
}
