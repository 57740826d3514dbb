/*
 * Defines the shared status record and one component list per status kind, each registered under
 * its own name. Slow, Berserk and Haste also carry a Factor fixed when the list is built; the
 * other lists add nothing beyond their name.
 */
using Lib.ECS;

namespace App.Battle.Components {
    public class StatusInfo {
        /// <summary>
        /// Power defaults to 0 when omitted, so a status that needs no strength can be created from
        /// a duration and an aura flag alone.
        /// </summary>
        public StatusInfo(int duration, bool aura, float power = 0f)
        {
            Duration = duration;
            Aura = aura;
            Power = power;
        }

        public int Duration;
        public bool Aura;
        public float Power;
    }

    public class StatusSlowComponentList : SmallComponentList<StatusInfo> {
        /// <summary>
        /// Factor comes from the caller and cannot change later, since its setter is private; the
        /// same holds for Berserk and Haste.
        /// </summary>
        public StatusSlowComponentList(EntityManager manager, float factor) : base("StatusSlow", manager)
        {
            Factor = factor;
        }

        public float Factor { get; private set; }
    }

    /// <summary>
    /// Fear and the name-only lists that follow store just one StatusInfo per entity, with a
    /// duration, an aura flag and an optional power.
    /// </summary>
    public class StatusFearComponentList : SmallComponentList<StatusInfo> {
        public StatusFearComponentList(EntityManager manager) : base("StatusFear", manager) {
        }
    }

    public class StatusBerserkComponentList : SmallComponentList<StatusInfo>
    {
        public StatusBerserkComponentList(EntityManager manager, float factor) : base("StatusBerserk", manager)
        {
            Factor = factor;
        }

        public float Factor { get; private set; }
    }

    public class StatusDazedComponentList : SmallComponentList<StatusInfo> {
        public StatusDazedComponentList(EntityManager manager) : base("StatusDazed", manager) {
        } 
    }

    public class StatusHasteComponentList : SmallComponentList<StatusInfo>{
        public StatusHasteComponentList(EntityManager manager, float factor) : base("StatusHaste", manager)
        {
            Factor = factor;
        }

        public float Factor { get; private set; }
    }

    /// <summary>
    /// ReduceHealth checks invulnerability through the status manager's HasStatus, not through this
    /// list directly.
    /// </summary>
    public class StatusInvulnerableComponentList : SmallComponentList<StatusInfo> {

        public StatusInvulnerableComponentList(EntityManager manager) : base("StatusInvulnerable", manager)
        {
        }
    }

    public class StatusPoisonComponentList : SmallComponentList<StatusInfo>
    {
        public StatusPoisonComponentList(EntityManager manager) : base("StatusPoison", manager)
        {
        }
    }

    public class StatusChickenComponentList : SmallComponentList<StatusInfo> {

        public StatusChickenComponentList(EntityManager manager) : base("StatusChicken", manager)
        {
        }

    }

    public class StatusUnstoppableComponentList : SmallComponentList<StatusInfo> {

        public StatusUnstoppableComponentList(EntityManager manager) : base("StatusUnstoppable", manager)
        {
        }

    }

    public class StatusZombieComponentList : SmallComponentList<StatusInfo> {

        public StatusZombieComponentList(EntityManager manager) : base("StatusZombie", manager)
        {
        }

    }

    public class StatusMindControlComponentList : SmallComponentList<StatusInfo>
    {

        public StatusMindControlComponentList(EntityManager manager) : base("StatusMindControl", manager)
        {
        }

    }

    public class StatusStealthComponentList : SmallComponentList<StatusInfo>
    {

        public StatusStealthComponentList(EntityManager manager) : base("StatusStealth", manager)
        {
        }

    }
}
