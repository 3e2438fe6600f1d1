namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Describes how to flush the current deflate operation.
    /// </summary>
    /**
     * The different FlushType values are useful when using a Deflate in a streaming application.
     * */
    public enum FlushType
    {
        /// <summary>Signals no flush has been set.</summary>
        None,
        /// <summary>Signal a flush point.</summary>
        Partial,
        /// <summary>Signals a flush point. Partial output is flushed. The output is aligned on a byte boundary, to allow easy 
        /// decompression or to synchronize with a size-counter.</summary>
        Sync,
        /// <summary>Signals a flush point. The current compression state is flushed to output in a manner that allows the
        /// decompressor to resynchronize if previous compressed data is somehow damaged.</summary>
        Full,
        /// <summary>Signals the end of the compression/decompression stream.</summary>
        Finish,
    }
}
