namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Whether a stream compresses or decompresses.
    /// </summary>
    public enum CompressionMode
    {
        /// <summary>
        /// Compress is zero, the default of an unset field.
        /// </summary>
        Compress,
        Decompress
    }
}
