/*
 * Names three deflate modes: stored without compression, fast, and slow.
 */
namespace BestHTTP.Decompression.Zlib
{
    internal enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }
}
