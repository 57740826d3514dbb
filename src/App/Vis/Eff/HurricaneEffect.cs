/*
 * Drives a prefab effect whose x position is fed in from outside. Run only resets state and fixes
 * the height. The first SetPositionX spawns the sub-effect at that x with an id derived from this
 * effect's id, and later calls look it up by that id and move it. Stop cancels the sub-effect if
 * it is still found and then destroys this one.
 */
using Lib.Vis;
using UnityEngine;

namespace App.Vis.Eff
{
  public class HurricaneEffect : BaseEffect
  {
    #region editor properties

    [SerializeField]
    private GameObject effectPrefab;
    
    [SerializeField]
    private AudioClip sfx;
    
    [SerializeField]
    private float startDelay;
    
    [SerializeField]
    private float sfxDelay;

    #endregion

    private BaseEffect baseEffect;
    private Vector3 effectPosition;

    private Battle.Components.CombatSide side;

    private bool isRunning;
    private string subEffectId;
    
    private float startX;
    
    private float endX;
    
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
      if(this.subEffectId != null)
      {
        var subEffect = this.Context.BattleVis.Effects.GetEffect(this.subEffectId) as BaseEffect;
        if(subEffect != null)
        {
          this.Context.BattleVis.Effects.Cancel(subEffect);
        }
      }

      Destroy();
      return true;
    }
    
    public override void SetPositionX(float posX)
    {
      if(this.subEffectId == null)
      {
        StartEffect(posX);
      }
      else
      {
        var subEffect = this.Context.BattleVis.Effects.GetEffect(this.subEffectId) as BaseEffect;
        if(subEffect != null)
        {
          subEffect.SetPositionX(posX);
        }
        else
        {
          // Once the sub-effect can no longer be found, the next position update ends this effect
          // by having IsRunning report false.
          this.isRunning = false;
        }
      }
    }
    
    #endregion
    
    void StartEffect(float posX)
    {
      base.Invoke("StartSfxEffect", this.sfxDelay);
      
      this.baseEffect = this.Context.ResourceManager.Instantiate(this.effectPrefab).GetComponent<BaseEffect>();
      this.effectPosition.x = posX;
      IEffect e = BaseEffect.Create(this.baseEffect, this.effectPosition, this.side == Battle.Components.CombatSide.Player, this.Context);
      // The id is this effect's id plus a suffix, e.g. "H1" becomes "H1SubEffect", so hurricanes
      // with distinct ids look up distinct sub-effects.
      this.subEffectId = this.Id + "SubEffect";
      e.Id = this.subEffectId;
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
      // Clearing the id makes the next SetPositionX spawn a fresh sub-effect.
      this.subEffectId = null;
      
      this.isRunning = true;
      this.gameObject.transform.position = Vector3.zero;
      float battleY = this.Context.BattleEnv.Offset01ToPosY(0.7f);
      
      this.effectPosition = new Vector3(0, battleY);
    }
  }
}
