/*
 * Describes one map region: its size, position and named variant, its missions as a list or by id,
 * an Init taking the factory, handler, data, progress and mission ids, and a league-tier setter.
 */
using App.Db;
using App.Usr;
using System.Collections.Generic;
using UnityEngine;

namespace Map
{
    public interface IMapRegionController
    {
        Vector3 Size { get; }
        Vector3 Position { get; set; }

        void SetVariant(string name);
        string Variant { get; }

        List<BaseMission> GetMissions();
        BaseMission GetMission(string missionId);

        void Init(IMapFactory factory, IMapHandler handler, IData dbData, MapProgress mapProgress, List<string> pvpMissionIds, List<string> pveMissionIds);
        void SetLeagueTier(int league, int tier, int tiersTotal);
    }
}
