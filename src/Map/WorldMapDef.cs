/*
 * Holds shared string keys for world map state: the selected, last-animated and last-finished
 * missions, the finish-unlock animation flag, and region introductions.
 */
namespace Map
{
    public static class WorldMapDef
    {
        public const string KEY_LAST_SELECTED_MISSION_ID = "SelectedMission";
        public const string KEY_LAST_PLAYED_ANIM_MISSION = "LastPlayedAnimMission";
        public const string KEY_LAST_FINISHED_MISSION = "LastFinishedMission";
        public const string KEY_PLAYED_FINISH_UNLOCK_ANIMATION = "UnlockFinishButtonAnimationPlayed";
        public const string KEY_REGION_INTRODUCTIONS = "RegionIntroduction";
    }
}
