/*
 * Stages an ability over its target: a target effect, a hand effect and an optional sound, each
 * started after its own delay. RunCoroutine reads the source side and target position from the
 * stored parameter and schedules the three starts by method name through Invoke. It then waits one
 * second, cancels the target effect and reports itself finished.
 */
using System.Collections;
using Lib.Vis;
using UnityEngine;

namespace App.Vis.Eff
{
  public class HandOfAfflictionEffect : ComplexEffect
  {
    #region editor properties

    [SerializeField]
    private GameObject targetPrefab;
    
    [SerializeField]
    private float targetEffectDelay;
    
    [SerializeField]
    private GameObject handPrefab;
    
    [SerializeField]
    private float handEffectDelay;
    
    [SerializeField]
    private AudioClip sfx;
    
    [SerializeField]
    private float sfxDelay;

    #endregion

    private BaseEffect baseHandEffect;
    private BaseEffect baseTargetEffect;
    private Vector3 effectPosition;

    private Battle.Components.CombatSide side;

    private bool isRunning;
    
    #region overrides

    public override bool IsRunning()
    {
      return isRunning;
    }

    public override void Run()
    {
      StartCoroutine(RunCoroutine());
    }

    public override bool Stop()
    {
      Destroy();
      return true;
    }

    #endregion
    
    void StartTargetEffect()
    {
      baseTargetEffect = this.Context.ResourceManager.Instantiate(this.targetPrefab).GetComponent<BaseEffect>();
      IEffect e = BaseEffect.Create(baseTargetEffect, this.effectPosition, this.side == Battle.Components.CombatSide.Player, this.Context);
      this.Context.BattleVis.Effects.Add(e);
      
      // Shrinks the spawned target effect to 70 percent of its scale after Create has run.
      baseTargetEffect.transform.localScale *= 0.7f;
    }

    void StartHandEffect()
    {
      baseHandEffect = this.Context.ResourceManager.Instantiate(this.handPrefab).GetComponent<BaseEffect>();
      IEffect e = BaseEffect.Create(baseHandEffect, this.effectPosition, this.side == Battle.Components.CombatSide.Player, this.Context);
      this.Context.BattleVis.Effects.Add(e);
    }

    void StartSfxEffect()
    {
      if(this.sfx != null)
      {
        this.Context.BattleVis.SoundHandler.PlayClip(this.sfx, false);
      }
    }

    private IEnumerator RunCoroutine()
    {
      this.isRunning = true;
      this.gameObject.transform.position = Vector3.zero;
      // The y is picked in a band of height YRandomShift with its top edge half a shift above
      // PathY: with PathY 2 and shift 1, yCenter is 2.5 and y falls between 1.5 and 2.5.
      float yCenter = this.Context.BattleEnv.PathY + 0.5f * this.Context.BattleEnv.YRandomShift;
      float yOffset = Random.Range(0f, 1f) * this.Context.BattleEnv.YRandomShift;
      float battleY = yCenter - yOffset;
      
      if(this.param != null)
      {
        var visualSource = this.param.Source as Visual;
        this.side = visualSource.Side;
        this.effectPosition = new Vector3(this.param.Target.Position, battleY);
      }

      base.Invoke("StartTargetEffect", this.targetEffectDelay);

      base.Invoke("StartHandEffect", this.handEffectDelay);

      base.Invoke("StartSfxEffect", this.sfxDelay);

      // delay to await with the destruction
      yield return new WaitForSeconds(1.0f);
      // baseTargetEffect is only set once StartTargetEffect has run, so with a targetEffectDelay
      // above the one-second wait it is still unset here; the hand effect is not cancelled at this
      // point.
      this.Context.Effects.Cancel(this.baseTargetEffect);
      this.isRunning = false;
    }
  }
}
