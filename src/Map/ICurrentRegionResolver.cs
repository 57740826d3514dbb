/*
 * Produces a LeagueTierPair on demand through Resolve.
 */
namespace Map
{
    public interface ICurrentRegionResolver
    {
        LeagueTierPair Resolve();
    }
}
