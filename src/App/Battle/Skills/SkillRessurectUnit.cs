/*
 * Spawns up to Amount units from the dead souls recorded for the source's team, each at the
 * source's position, and adds them to the effect targets.
 */
namespace App.Battle.Skills
{
    public class SkillRessurectUnit : BaseAction
    {
        public int Amount;
        public IEntityFactory Factory;

        public SkillRessurectUnit() { }

        public override void Execute(SkillContext context)
        {
            var source = context.Source;
            for (int i = 0; i < Amount; i++)
            {
                // Each pass checks for a soul, so with Amount 3 and two souls only two units
                // appear.
                if (context.Lookup.DeathRecorder.IsSoulAvailable(context.Lookup.Team[context.Source]))
                {
                    var soul = context.Lookup.DeathRecorder.RemoveSoul(context.Lookup.Team[context.Source]);
                    var entity = Factory.SpawnUnitAt(source, soul, context.Lookup.Position[source]);
                    // Only a single-unit resurrection also sets EffectTarget, which the actions
                    // shown here prefer over the list.
                    if (Amount == 1)
                    {
                        context.EffectTarget = entity;
                    }
                    // New units are appended; entries already in EffectTargets stay.
                    context.EffectTargets.Add(entity);
                }
            }

        }
    }
}
