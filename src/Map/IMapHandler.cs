/*
 * Receives map input: mission clicks, plus region swipe start, finish, and swipe-away with a
 * direction.
 */
namespace Map
{
    public interface IMapHandler
    {
        void OnMissionClick( string missionId );
        void OnRegionSwipedAway(IMapRegionController regionController, int direction);
        void OnRegionSwipeStarted();
        void OnRegionSwipeFinished();
    }
}
