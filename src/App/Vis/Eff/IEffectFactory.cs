/*
 * Contract for effect builders: a synchronous Create, plus a callback variant that delivers the
 * result.
 */
using System;
using UnityEngine;

namespace App.Vis.Eff
{
    public interface IEffectFactory
    {
         IEffect Create(EffectFactoryParam param, Context context);
         void Create(EffectFactoryParam param, Context context, Action<IEffect> onEffectCreated);
    }
}
