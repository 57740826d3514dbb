/*
 * Creates missions per slot, the finish button, and regions from a prefab path through a callback.
 */
using System;

namespace Map
{
    public interface IMapFactory
    {
        BaseMission CreateMission( bool pvp, string id, int slotIndex, int slotsCount );
        MapFinishButton CreateMapFinishButton();
        void CreateRegion( string prefabPath, Action< MapRegionController > onFinished );
    }
}
