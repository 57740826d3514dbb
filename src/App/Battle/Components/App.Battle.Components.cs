/*
 * Component lists for idle timers and for the enraged and frozen statuses, each registered with
 * the entity manager under its own string id.
 */
using System;
using App.Battle;
using Lib.ECS;

namespace App.Battle.Components
{
    public class IdlingComponentList : IntComponentList
    {
        public IdlingComponentList(EntityManager manager) : base("Idling", manager) { }


        /// <summary>
        /// Adding to an entity that is already idling keeps the longer of the two durations: 300
        /// remaining plus a request for 200 stays 300.
        /// </summary>
        public void AddOrUpdateDuration(int entity, int idleDuration)
        {
            if (Manager.EntityHas(entity, Id))
            {
                idleDuration = Math.Max(idleDuration, Components[entity]);
                Components[entity] = idleDuration;
            }
            else
            {
                AddComponent(entity, idleDuration);
            }
        }
    }
    
    
    public class StatusEnragedComponentList : SmallComponentList<StatusInfo>
    {
        public StatusEnragedComponentList(EntityManager manager) : base("StatusEnraged", manager) { }
    }

    public class StatusFrozenComponentList : SmallComponentList<StatusInfo>
    {
        public StatusFrozenComponentList(EntityManager manager) : base("StatusFrozen", manager) { }
    }
}
