/*
 * Shared map constants and types: three storage key names, mission states and paths, and the
 * per-mission parameter record.
 */
namespace App.Map {
    public class Def {
        public const string KEY_LAST_FINISHED_MISSION = "LastFinishedMission";
        public const string KEY_LAST_PLAYED_ANIM_MISSION = "LastPlayedAnimMission";
        public const string KEY_SELECTED_MISSION = "SelectedMission";

        /// <summary>
        /// Locked is 0, so a new MissionParam starts Locked with Path Main.
        /// </summary>
        public enum MissionState {
            Locked,
            Unlocked,
            Finished
        }

        public enum MissionPath {
            Main, Special
        }

        public class MissionParam {
            public string Id;
            public MissionState State;
            public Db.MissionTypes Type;
            public MissionPath Path;
        }
    }
}
