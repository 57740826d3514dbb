/*
 * Mission environment table; ConvertMissions falls back to Env_03_b and length 25 for mission ids
 * missing here.
 */
#region

using System.Collections.Generic;

#endregion

namespace App.Db.Json {

    public class EnvDb {

        public Dictionary<string, EnvDefinition> MissionEnvironments;
    }

    public class EnvDefinition {

        public int Length;

        public string Environment;
    }
}
