/*
 * Creates one effect from the source onto each effect target, using either the source's own
 * EffectStats component or one built by EffectFactory.
 */
using System;

namespace App.Battle.Skills
{
    public class SkillRunEffect : BaseAction
    {
        public IEntityFactory Factory;
        public Func<SkillContext, App.Battle.Components.EffectStats> EffectFactory;
        public bool UseSourceEffect;

        public SkillRunEffect() { }

        public override void Execute(SkillContext context)
        {
            // The stats are chosen once per Execute, so every target gets the same effect stats.
            var effect = UseSourceEffect ? context.Lookup.EffectStats[context.Source] : EffectFactory(context);
            if (context.EffectTarget != -1)
            {
                Factory.CreateEffect(context.Source, context.EffectTarget, effect);
            }
            else
            {
                for (var i = 0; i < context.EffectTargets.Count; i++)
                {
                    Factory.CreateEffect(context.Source, context.EffectTargets[i], effect);
                }
            }
        }
    }
}
