namespace Qualefen.Connectivity
{
    /// <summary>
    /// Kind of network link in use. Data is explicitly 0, and the rest follow in declaration order,
    /// so adding members anywhere but the end changes stored or transmitted values.
    /// </summary>
    public enum ConnectionType
    {
        /// <summary>
        ///     Indicates (Mobile) data connection, i.e. phone network
        /// </summary>
        Data = 0,

        /// <summary>
        ///     Indicates WiFi connection
        /// </summary>
        WiFi,

        /// <summary>
        ///     Indicates Ethernet (i.e. cabled) connection
        /// </summary>
        Ethernet,

        /// <summary>
        ///     Indicates other connection types, e.g. Wimax
        /// </summary>
        Other,

        /// <summary>
        ///     Indicates a Bluetooth connection
        /// </summary>
        Bluetooth
    }
}
