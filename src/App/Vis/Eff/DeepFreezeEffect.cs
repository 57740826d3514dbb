/*
 * Places one prefab effect over the ability's target and plays an optional sound. Run calls Play,
 * which reads the source side and the target position from the stored parameter. Play then
 * schedules StartEffect with no delay and StartSfxEffect after sfxDelay through Invoke, which
 * finds both methods by name, so they must keep their names.
 */
using Lib.Vis;
using UnityEngine;

namespace App.Vis.Eff
{
  public class DeepFreezeEffect : ComplexEffect
  {
    #region editor properties

    [SerializeField]
    private GameObject effectPrefab;
    
    [SerializeField]
    private AudioClip sfx;
    
    [SerializeField]
    private float sfxDelay;

    #endregion

    private BaseEffect baseEffect;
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
      Play();
    }

    public override bool Stop()
    {
      Destroy();
      return true;
    }

    #endregion
    
    void StartEffect()
    {
      this.baseEffect = this.Context.ResourceManager.Instantiate(this.effectPrefab).GetComponent<BaseEffect>();
      // The spawned effect is oriented for the player side when the ability's source belongs to
      // CombatSide.Player.
      IEffect e = BaseEffect.Create(this.baseEffect, this.effectPosition, this.side == Battle.Components.CombatSide.Player, this.Context);
      this.Context.BattleVis.Effects.Add(e);
      
      Utils.SetSortingOrderOffset(32100, this.baseEffect.gameObject);
    }

    void StartSfxEffect()
    {
      if(this.sfx != null)
      {
        this.Context.BattleVis.SoundHandler.PlayClip(this.sfx, false);
      }
    }

    private void Play()
    {
      this.isRunning = true;
      this.gameObject.transform.position = Vector3.zero;
      // The height comes from a random offset between 0.5 and 1 passed to
      // BattleEnv.Offset01ToPosY, so each cast lands at a different y.
      float battleY = this.Context.BattleEnv.Offset01ToPosY(Random.Range(0.5f, 1f));
      
      if(this.param != null)
      {
        var src = this.param.Source as Visual;
        this.side = src.Side;
        this.effectPosition = new Vector3(this.param.Target.Position, battleY);
      }

      base.Invoke("StartEffect", 0);

      base.Invoke("StartSfxEffect", this.sfxDelay);

      this.isRunning = false;
    }
  }
}
