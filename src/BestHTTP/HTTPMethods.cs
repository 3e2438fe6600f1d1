namespace BestHTTP
{
    /// <summary>
    /// Supported HTTP methods.
    /// </summary>
    public enum HTTPMethods : byte
    {
        /// <summary>
        /// Stored as a byte with Get at zero, so an unset method reads as Get.
        /// </summary>
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }
}
