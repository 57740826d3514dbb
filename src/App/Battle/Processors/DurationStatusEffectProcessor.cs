/*
 * One instance per status removes that status from each entity once TotalTime reaches the stored
 * Duration, but leaves aura-granted entries to the aura sweep. The static helper subscribes
 * handlers to status add and remove events. Each handler applies a Time or team change on add and
 * reverses it on remove.
 */
using App.Battle.Components;
using Lib.ECS;

namespace App.Battle.Processors
{
    public class DurationStatusEffectProcessor : GameProcessor
    {
        private readonly SmallComponentList<StatusInfo> statusList;
        private readonly UnitStatuses status;

        public DurationStatusEffectProcessor(ComponentLookup lookup, UnitStatuses status)
            : base(lookup, Filter.CreateFilter(lookup.StatusManager.GetList(status)))
        {
            this.statusList = lookup.StatusManager.GetList(status);
            this.status = status;
        }

        protected override void Run(IRunContext context)
        {
            var entities = context.Manager.FilteredEntities;

            for (int i = 0; i < context.Manager.FilteredCount; i++)
            {
                var entity = entities[i];

                // Duration is compared directly with TotalTime, so it holds an end time rather
                // than a length. Entries flagged Aura never expire here.
                if (context.TotalTime >= statusList[entity].Duration && !statusList[entity].Aura)
                {
                    Components.StatusManager.RemoveStatus(entity, status);
                }
            }
        }

        /// <summary>
        /// Meant to run once per lookup; each call subscribes another set of handlers, so a second
        /// call would apply every change twice.
        /// </summary>
        public static void LinkTimedStatusesWithTime(ComponentLookup lookup)
        {
            // Add and remove use the same Factor, so the removal cancels the addition only while
            // Factor stays unchanged in between.
            lookup.StatusBerserk.OnAdded += (x) => lookup.Time.IncreaseAttackBy(x, lookup.StatusBerserk.Factor);
            lookup.StatusBerserk.OnRemoved += (x) => lookup.Time.DecreaseAttackBy(x, lookup.StatusBerserk.Factor);

            lookup.StatusSlow.OnAdded += (x) => lookup.Time.DecreaseAllBy(x, lookup.StatusSlow.Factor);
            lookup.StatusSlow.OnRemoved += (x) => lookup.Time.IncreaseAllBy(x, lookup.StatusSlow.Factor);

            lookup.StatusHaste.OnAdded += (x) => lookup.Time.IncreaseMovementBy(x, lookup.StatusHaste.Factor);
            lookup.StatusHaste.OnRemoved += (x) => lookup.Time.DecreaseMovementBy(x, lookup.StatusHaste.Factor);

            // Mind control flips the team on both add and remove, so the second flip restores the
            // original side; both transitions also call Disable with 50.
            lookup.StatusMindControl.OnAdded += (x) =>
                                               {
                                                   lookup.StatusManager.Disable(x, 50);
                                                   lookup.Team[x] = Tools.FlipSide(lookup.Team[x]);
                                               };
            lookup.StatusMindControl.OnRemoved += (x) =>
                                                 {
                                                     lookup.StatusManager.Disable(x, 50);
                                                     lookup.Team[x] = Tools.FlipSide(lookup.Team[x]);
                                                 };
        }
    }
}
