/*
 * Shows a pager position from league, tier and total tier count.
 */
namespace Map {
    public interface IPagerCounterView {
        void Set( int currentLeague, int currentTier, int maxTiers );
    }
}
