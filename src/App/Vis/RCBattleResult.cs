/*
 * Holds the smallest and largest unit visual box areas found while pooling.
 */
namespace App.Vis
{
    public class RCBattleResult
    {
        /// <summary>
        /// With no units this stays (float)int.MaxValue, and the max stays (float)int.MinValue.
        /// </summary>
        public float MinVisualSize;
        public float MaxVisualSize;
    }
}
