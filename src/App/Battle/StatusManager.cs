/*
 * Applies, queries and clears unit statuses, each stored as a StatusInfo entry in its own
 * per-status component list from ComponentLookup, chosen by GetList. An entry can be timed
 * (Duration), an aura (Aura flag), or both, and is deleted only when neither part remains:
 * RemoveStatus clears the timed part and ToggleAuraStatus the aura part. Both adding paths pass
 * through CanAdd, where Unstoppable and Invulnerable block certain statuses, and AfterAdding,
 * where a newly added Unstoppable purges Slow and possibly Dazed. Disabling statuses also strip
 * the unit's movement, attack, target and skill triggers through Disable.
 */
using App.Battle.Components;
using Lib.ECS;

namespace App.Battle
{
    public class StatusManager : IStatusManager
    {
        private readonly ComponentLookup lookup;
        private readonly EntityManager manager;

        public StatusManager(ComponentLookup lookup, EntityManager manager)
        {
            this.manager = manager;
            this.lookup = lookup;
        }

        /// <summary>
        /// The stored lifetime is duration + totalTime, so 500 and 1000 store 1500, while Disable
        /// receives only duration.
        /// </summary>
        public void AddStatus(int entity, UnitStatuses status, int duration, int totalTime, float param = 0f)
        {
            var statusList = GetList(status);
            
            if (CanAdd(entity, status))
            {
                // An existing entry is not refreshed or stacked; its Duration is filled in only
                // when it is a pure aura (Duration 0), turning it into an aura plus a timer.
                if (manager.EntityHas(entity, statusList.Id))
                {
                    var stInfo = statusList[entity];
                    if (stInfo.Aura && stInfo.Duration == 0)
                    {
                        stInfo.Duration = duration + totalTime;
                    }
                }
                else
                {
                    statusList.AddComponent(entity, new StatusInfo(duration + totalTime, false, param));
                }

                if (IsStatusDisabling(status))
                {
                    Disable(entity, duration);
                }
                
                AfterAdding(entity, status);
            }
        }

        public bool HasStatus(int entity, UnitStatuses status)
        {
            return manager.EntityHas(entity, GetList(status).Id);
        }

        public void RemoveStatus(int entity, UnitStatuses status)
        {
            var statusList = GetList(status);
            if (manager.EntityHas(entity, statusList.Id))
            {
                var stInfo = statusList[entity];
                // Zeroing Duration first means an aura entry kept here can later be dropped by
                // ToggleAuraStatus(false), which deletes only entries whose Duration is 0.
                stInfo.Duration = 0;
                if (!stInfo.Aura)
                {
                    statusList.RemoveComponent(entity);
                }
            }
        }

        public void ToggleAuraStatus(int entity, UnitStatuses status, bool newState)
        {
            var statusList = GetList(status);
            // GetList yields null for None and for any status without a list.
            if (statusList == null)
            {
                return;
            }
            if (newState)
            {
                if (CanAdd(entity, status))
                {
                    if (manager.EntityHas(entity, statusList.Id))
                    {
                        statusList[entity].Aura = true;
                    }
                    else
                    {
                        // A new aura entry has Duration 0, which marks it as aura-only.
                        statusList.AddComponent(entity, new StatusInfo(0, true));
                    }
                    AfterAdding(entity, status);
                }
            }
            else
            {
                if (manager.EntityHas(entity, statusList.Id))
                {
                    var stInfo = statusList[entity];
                    // An entry with time left survives as a plain timed status with its aura flag
                    // cleared.
                    if (stInfo.Duration == 0)
                    {
                        statusList.RemoveComponent(entity);
                    }
                    else
                    {
                        stInfo.Aura = false;
                    }
                }
            }
        }

        public SmallComponentList<StatusInfo> GetList(UnitStatuses status)
        {
            switch (status)
            {
                case UnitStatuses.None:     return null;
                case UnitStatuses.Berserk:  return lookup.StatusBerserk;
                case UnitStatuses.Chicken:  return lookup.StatusChicken;
                case UnitStatuses.Dazed:    return lookup.StatusDazed;
                case UnitStatuses.Fear:     return lookup.StatusFear;
                case UnitStatuses.Haste:    return lookup.StatusHaste;
                case UnitStatuses.Invulnerable: return lookup.StatusInvulnerable;
                case UnitStatuses.MindControl: return lookup.StatusMindControl;
                case UnitStatuses.Poison:   return lookup.StatusPoison;
                case UnitStatuses.Slow:     return lookup.StatusSlow;
                case UnitStatuses.Unstoppable: return lookup.StatusUnstoppable;
                case UnitStatuses.Zombie:   return lookup.StatusZombie;
                case UnitStatuses.Stealth: return lookup.StatusStealth;
                default:                    return null;
            }
        }

        private bool CanAdd(int entity, UnitStatuses status)
        {
	        //unstoppable prevents you from being slowed by anything
            if (status == UnitStatuses.Slow && manager.EntityHas(entity, lookup.StatusUnstoppable.Id))
            {
                return false;
            }
            // Dazed is blocked only by Unstoppable with Power of at least 1, so Power 0.5 still
            // blocks Slow but lets Dazed through.
            if (status == UnitStatuses.Dazed && manager.EntityHas(entity, lookup.StatusUnstoppable.Id) && lookup.StatusUnstoppable[entity].Power >= 1f)
            {
                return false;
            }
			 //invulnerablility prevents debuffs
            if (IsStatusHostile(status) && manager.EntityHas(entity, lookup.StatusInvulnerable.Id))
            {
                return false;
            }
            return true;
        }

        private void AfterAdding(int entity, UnitStatuses status)
        {
            if (status == UnitStatuses.Unstoppable)
            {
                if (HasStatus(entity, UnitStatuses.Slow))
                {
                    // RemoveStatus followed by ToggleAuraStatus(false) clears both the timed and
                    // aura parts; the order matters because the toggle deletes only an entry whose
                    // Duration is already 0.
                    RemoveStatus(entity, UnitStatuses.Slow);
                    ToggleAuraStatus(entity, UnitStatuses.Slow, false);
                }
                // Reads the Unstoppable entry just added or updated; both calls below do nothing
                // when Dazed is absent.
                if (lookup.StatusUnstoppable[entity].Power >= 1f)
                {
                    RemoveStatus(entity, UnitStatuses.Dazed);
                    ToggleAuraStatus(entity, UnitStatuses.Dazed, false);
                }
            }
        }

        public void Disable(int entity, int duration)
        {
            // Puts the unit on a Cooldown component for the given duration, then cancels what it
            // is doing.
            lookup.Cooldown.AddComponent(entity, duration);
            
			// Stunned units keep their Moving component and get no idle transition.
			if (manager.EntityHas(entity, lookup.Moving.Id) && !manager.EntityHas(entity, lookup.Stunned.Id)) 
            {
                lookup.Moving.RemoveComponent(entity);
                lookup.Animation.StartStateTransition(entity, AnimationStates.ToIdle);
            }
            if (manager.EntityHas(entity, lookup.Attacking.Id))
            {
                lookup.Attacking.RemoveComponent(entity);
            }
            if (manager.EntityHas(entity, lookup.Target.Id))
            {
                lookup.Target.RemoveComponent(entity);
            }
            if (manager.EntityHas(entity, lookup.ActiveSkill.Id))
            {
                // Triggers are reset, not removed, so the ActiveSkill component stays on the
                // entity.
                lookup.ActiveSkill.ResetAllTriggers(entity);
            }
		}

        /// <summary>
        /// The six statuses that Invulnerable blocks in CanAdd.
        /// </summary>
        public static bool IsStatusHostile(UnitStatuses status)
        {
            switch (status)
            {
                case UnitStatuses.Slow:
                case UnitStatuses.Fear:
                case UnitStatuses.Dazed:
                case UnitStatuses.Poison:
                case UnitStatuses.Chicken:
                case UnitStatuses.MindControl:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only these two call Disable, and only when added through AddStatus; aura toggles never
        /// call Disable.
        /// </summary>
        public static bool IsStatusDisabling(UnitStatuses status)
        {
            switch (status)
            {
                case UnitStatuses.Dazed:
                case UnitStatuses.Chicken:
                    return true;
                default:
                    return false;
            }
        }
    }
}
