/// <summary>
/// Contains enum for ad network queue type.
/// </summary>
public enum AdNetworkQueueType
{
    /// <summary>
    /// Indicates ad networks should be queried in a round-robin sequence.
    /// </summary>
    RoundRobin = 1,

    /// <summary>
    /// Indicates ad networks should be queried in priority order.
    /// </summary>
    Priority = 2
}
