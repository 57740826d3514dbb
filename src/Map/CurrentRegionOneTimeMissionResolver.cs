/*
 * Resolves the current region directly from the user's saved map progress, pairing MapLeague with
 * MapRegion.
 */
namespace Map
{
    public class CurrentRegionOneTimeMissionResolver : ICurrentRegionResolver
    {
        public LeagueTierPair Resolve()
        {
            return new LeagueTierPair(
                App.Root.Instance.Session.User.Progress.MapLeague,
                App.Root.Instance.Session.User.Progress.MapRegion
            );
        }
    }
}
