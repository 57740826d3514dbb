using App.Map;

namespace Lib.Vis
{
    /// <summary>
    /// The part of Utils that knows the map's sprite streamer
    /// </summary>
    public static partial class Utils
    {
        /// <summary>
        /// Whether a streamed map sprite (size in pixels, 100 to a unit) overlaps rect.
        /// </summary>
        public static bool IsOverlap(Rectangle2 rect, SpriteStreamer.SpriteRenPathPair pair)
        {
            return IsOverlap(rect.Center, rect.Size, pair.Ren.transform.position, pair.Size / 100.0f);
        }
    }
}
