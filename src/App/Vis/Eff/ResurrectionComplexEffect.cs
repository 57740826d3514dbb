/*
 * Drops a beam effect on each target of the ability and plays an optional sound, then keeps
 * IsRunning true until two seconds after the coroutine began. Run first copies the targets' x
 * positions from the stored parameter, so the coroutine depends on PrepareUnits having filled
 * effectPosX.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.Battle.Components;
using Lib.Vis;
using UnityEngine;

namespace App.Vis.Eff
{
  public class ResurrectionComplexEffect : UnitCastEffect
  {
    #region editor properties

    [SerializeField]
    private GameObject friendBeamEffect;
    
    [SerializeField]
    private AudioClip sfx;

    #endregion
    
    private const float duration = 2.0f;
    
    private bool isRunning;
    private bool friendsCreated;
    
    //! Visuals of the target friends
    private List<Visual> friendVisuals;
    
    //! Target units positions in battle.
    private List<float> effectPosX;
    
    private CombatSide side;
    
    #region overrides

    public override bool IsRunning()
    {
      return isRunning;
    }

    public override void Run()
    {
      this.isRunning = true;
      PrepareUnits();
      StartCoroutine(RunCoroutine());
    }

    public override bool Stop()
    {
      Destroy();
      return true;
    }
    
    #endregion
    
    private void PrepareUnits()
    {
      if(this.param != null)
      {
        var srcVisual = this.param.Source as Visual;
        this.side = srcVisual.Side;
        // Only the first TargetCount entries of Targets are read, and each beam takes the position
        // its target had at this moment.
        this.effectPosX = new List<float>(this.param.TargetCount);

        for(int i = 0; i < this.param.TargetCount; i++)
        {
          this.effectPosX.Add(this.param.Targets[i].Position);
        }
      }
    }

    private IEffect CreateBeam(Vector3 pos, CombatSide side)
    {
      var effect = this.Context.ResourceManager.Instantiate(this.friendBeamEffect).GetComponent<BaseEffect>();
      return BaseEffect.Create(effect, pos, side == CombatSide.Player, this.Context);
    }
    
    private IEnumerator RunCoroutine()
    {
      this.isRunning = true;
      float endTime = Time.time + duration;
      gameObject.transform.position = Vector3.zero;

      int i = 0;
      while(i < this.effectPosX.Count)
      {
        // Each beam gets its own random y in a band of height YRandomShift: PathY 2 and shift 1
        // give a y between 1.5 and 2.5.
        float yCenter = this.Context.BattleEnv.PathY + 0.5f * this.Context.BattleEnv.YRandomShift;
        float yOffset = UnityEngine.Random.Range(0f, 1f) * this.Context.BattleEnv.YRandomShift;
        float battleY = yCenter - yOffset;

        Vector3 pos = new Vector3(this.effectPosX[i], battleY);
        
        IEffect e = CreateBeam(pos, this.side);
        this.Context.BattleVis.Effects.Add(e);
        // Beams are raised in sorting order by the same fixed offset used for the other spawned
        // effects.
        Utils.SetSortingOrderOffset(32100, (e as BaseEffect).gameObject);

        ++i;
      }
      
      if(this.sfx != null)
      {
        this.Context.BattleVis.SoundHandler.PlayClip(this.sfx, false);
      }

      // Sync
      while(Time.time < endTime)
      {
        // Waiting one frame at a time until endTime keeps the effect's duration at two seconds
        // from the start, however long beam creation took.
        yield return 0;
      }
      
      this.isRunning = false;
    }
  }
}
