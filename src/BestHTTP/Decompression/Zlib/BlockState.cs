/*
 * Names four progress states for a deflate block: needing more input, block done, finish started
 * and finish done.
 */
namespace BestHTTP.Decompression.Zlib
{
    internal enum BlockState
    {
        NeedMore,
        BlockDone,
        FinishStarted,
        FinishDone
    }
}
