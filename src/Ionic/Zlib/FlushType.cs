/*
 * Flush modes for compression calls, from None at zero up to Finish.
 */
namespace Ionic.Zlib
{
    public enum FlushType
    {
        None = 0,
        Partial,
        Sync,
        Full,
        Finish,
    }
}
