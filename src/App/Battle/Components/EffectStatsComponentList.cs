using Lib.ECS;

namespace App.Battle.Components
{
    /// <summary>
    /// Definition data for an effect or skill, shared by reference.
    /// </summary>
    public class EffectStats
    { 
        public string Name;
        public string Id;
        public string Type;
        public bool Friendly;
        public int VisualLevel; // to add more special effects with same type.
        public int LogicLevel;
        public int Cost;
        public int Power;
        public int ChargeUpTime;
        public int Duration;
        public int Count;
        public int Cooldown; // cooldown could be defined > 0 to limit the number of concurrent instances.
        public float Range;
        public bool LogicOnly;
        public bool Positional; // if true then always spawn where effect would have triggered.
        public object Extras;
    }

    /// <summary>
    /// Holds one effect definition per effect entity.
    /// </summary>
    public class EffectStatsComponentList : ComponentList<EffectStats>
    {
        public EffectStatsComponentList(EntityManager manager) : base ("EffectStats", manager) {
        }
    }
}
