/*
 * States a deflate step reports: more input needed, block done, finish started and finish done.
 */
namespace Ionic.Zlib
{
    internal enum BlockState
    {
        NeedMore = 0,
        BlockDone,
        FinishStarted,
        FinishDone,
    }
}
