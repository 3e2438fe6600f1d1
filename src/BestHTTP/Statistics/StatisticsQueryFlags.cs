using System;
namespace BestHTTP.Statistics
{
    /// <summary>
    /// General specifier for requesting different kind of statistics.
    /// </summary>
    [Flags]
    public enum StatisticsQueryFlags : byte
    {
        /// <summary>
        /// Connection related statistics.
        /// </summary>
        Connections = 1,

        /// <summary>
        /// Cache related statistics.
        /// </summary>
        Cache = 1 << 1,

        /// <summary>
        /// Cookie related statistics.
        /// </summary>
        Cookies = 1 << 2,

        /// <summary>
        /// All statistics.
        /// </summary>
        All = 0xFF
    }
}
