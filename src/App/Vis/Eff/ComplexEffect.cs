/*
 * Base for effects built from an ability parameter. Set mirrors the object horizontally when
 * orientation is true and then calls Init, which stores the parameter and context that subclasses
 * read when they run.
 */
using UnityEngine;

namespace App.Vis.Eff
{
  public class ComplexEffect : BaseEffect
  {
    protected AbilityComplexEffectFactory.Param param;

    public static IEffect Set(ComplexEffect effect, bool orientation, AbilityComplexEffectFactory.Param param, Context context) 
    {
      Vector3 newScale = effect.transform.localScale;
      newScale.x *= orientation ? -1 : 1;
      effect.transform.localScale = newScale;
      
      effect.Init(param, context);
      
      return effect;
    }
    public void Init(AbilityComplexEffectFactory.Param param, Context context)
    {
      this.param = param;
      this.Context = context;
    }
  }
}
