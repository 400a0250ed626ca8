namespace GalriRa.DataAccess
{
    /// <summary>
    /// Denotes the type of a channel.
    /// </summary>
    public enum ChannelType
    {
        /// <summary>
        /// Numeric values may be stored, so existing members must keep their numbers.
        /// </summary>
        Raw = 0,
        Normalized = 1,
        Maths = 2,
        BitField = 3,
    }
}
