/*
 * Copies a mission's saved state and its database map icon onto a map mission object. It does
 * nothing when the player's progress has no entry for that mission id.
 */
namespace Map
{
    using App.Db;
    using static App.Map.Def;
    using App.Usr;

    public class MissionFromDbLoader
    {
        private IData dbData;


        public MissionFromDbLoader(IData data)
        {
            this.dbData = data;
        }


        public void LoadMainMission(BaseMission mission, MapProgress mapProgress)
        {
            if (mapProgress.Missions.ContainsKey(mission.Id))
            {
                MissionParam missionProgress = mapProgress.Missions[mission.Id];
                Mission missionDef = this.dbData.Missions[mission.Id];

                // An empty icon name leaves the mission's current icon untouched.
                if (!string.IsNullOrEmpty(missionDef.MapIcon))
                {
                    mission.SetMapIcon(missionDef.MapIcon);
                }

                mission.SetState(missionProgress.State);

                // The absolute order becomes a one-based number, so order 0 becomes 1. Side
                // missions get no order.
                int order = WorldMapUtils.GetMainMissionAbsoluteOrder(mission.Id, null);
                mission.SetOrder(order+1);
            }
        }

        public void LoadSideMission(BaseMission mission, MapProgress mapProgress)
        {
            if (mapProgress.Missions.ContainsKey(mission.Id))
            {
                MissionParam missionProgress = mapProgress.Missions[mission.Id];
                Mission missionDef = this.dbData.Missions[mission.Id];

                if (!string.IsNullOrEmpty(missionDef.MapIcon))
                {
                    mission.SetMapIcon(missionDef.MapIcon);
                }

                mission.SetState(missionProgress.State);
            }
        }
    }
}
