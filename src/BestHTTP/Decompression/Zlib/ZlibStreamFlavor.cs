/*
 * Names the three stream framings, zlib, raw deflate and gzip, each given a fixed explicit value.
 */
namespace BestHTTP.Decompression.Zlib
{
    internal enum ZlibStreamFlavor
    {
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952
    }
}
