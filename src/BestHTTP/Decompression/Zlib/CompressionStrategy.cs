namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Strategy used by the deflate algorithm.
    /// </summary>
    public enum CompressionStrategy
    {
        /// <summary>
        /// Default is zero, the value of an unset field.
        /// </summary>
        Default,
        Filtered,
        HuffmanOnly
    }
}
