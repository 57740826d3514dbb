using App.Db;


namespace App.Map {

    /// <summary>
    /// Works out the state of an arena from the mission it requires and whether the arena is
    /// already owned.
    /// </summary>
    public static class ArenaStateResolver
    {
        /// <summary>
        /// Only the two listed arenas are mapped. Any other id, or a requirement not in
        /// mapProgress, leaves the arena locked.
        /// </summary>
        public static Def.MissionState Resolve(string arenaId, System.Collections.Generic.Dictionary<string, Def.MissionParam> mapProgress)
        {
            string MissionRequirement = null;

            switch (arenaId)
            {
                case Arena.FIRST_ARENA:
                    MissionRequirement = "ep01_main15";
                    break;

                case "ep02_arena01":
                    MissionRequirement = "ep02_main15";
                    break;
            }

            // 0. check if the map owns the requirements
            if (MissionRequirement == null || !mapProgress.ContainsKey(MissionRequirement) ||
                mapProgress[MissionRequirement].State == Def.MissionState.Locked ||
                mapProgress[MissionRequirement].State != Def.MissionState.Finished)
                return Def.MissionState.Locked;

            // 1. check if we own the arena
            if (Root.Instance.DataSaver.HasKey(arenaId))
                return Def.MissionState.Finished;

            // 2. out of requirements -> the arena is available to open
            return Def.MissionState.Unlocked;
        }
    }
}
