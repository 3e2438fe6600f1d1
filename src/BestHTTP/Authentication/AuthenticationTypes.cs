namespace BestHTTP.Authentication
{
    /// <summary>
    /// Supported, and known, authentication types.
    /// </summary>
    public enum AuthenticationTypes
    {
        /// <summary>
        /// Unknown is zero, the default of an unset field.
        /// </summary>
        Unknown,
        Basic,
        Digest
    }
}
