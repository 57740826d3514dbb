/*
 * Builds the effect manager configuration that maps each effect key from Defs.Eff to a factory for
 * that kind of effect. Every call returns a new configuration with new factory instances.
 */
using System.Collections.Generic;
using App.Vis.Eff;

namespace App.Vis.Eff
{
    public static class RCEffectConfig
    {
        public static EffectManager.Config Create()
        {
            EffectManager.Config config = new EffectManager.Config();
            config.Factories = new Dictionary<string, IEffectFactory>();

            // Visual effects
            config.Factories.Add(Defs.Eff.Flash, new FlashEffectFactory());
            // Dictionary.Add throws ArgumentException on a duplicate key, so each Defs.Eff
            // constant used here must be distinct.
            config.Factories.Add(Defs.Eff.Die, new DyingEffectFactory());
            config.Factories.Add(Defs.Eff.Impact, new ImpactEffectFactory());
            config.Factories.Add(Defs.Eff.Splash, new SplashEffectFactory());
            config.Factories.Add(Defs.Eff.Transparency, new TransparencyEffectFactory());
            config.Factories.Add(Defs.Eff.Hex, new HexCircleEffectFactory());
            config.Factories.Add(Defs.Eff.Summon, new SummonEffectFactory());
            config.Factories.Add(Defs.Eff.Cast, new CastAbilityEffectFactory());
            config.Factories.Add(Defs.Eff.StaffAbility, new StaffAbilityEffectFactory());
            config.Factories.Add(Defs.Eff.AbilityComplex, new AbilityComplexEffectFactory());
            config.Factories.Add(Defs.Eff.AnimState, new FromAnimationEffectFactory());
            config.Factories.Add(Defs.Eff.Attack, new AttackEffectFactory());
            config.Factories.Add(Defs.Eff.Status, new StatusEffectFactory());
            config.Factories.Add(Defs.Eff.UnitCast, new UnitCastEffectFactory());
            config.Factories.Add(Defs.Eff.WorldPosition, new WorldPositionFactory());
            return config;
        }
    }
}
