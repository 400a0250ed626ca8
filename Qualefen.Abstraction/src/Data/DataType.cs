namespace Qualefen.Data
{
    /// <summary>
    ///     Abstraction of the various data types supported by the software
    /// </summary>
    public enum DataType
    {
        /// <summary>
        ///     An un-signed byte (8 bit)
        /// </summary>
        UnsignedByte = 0,

        /// <summary>
        ///     An un-signed short (16 bit)
        /// </summary>
        UnsignedShort,

        /// <summary>
        ///     An un-signed integer (32 bit)
        /// </summary>
        UnsignedInteger,

        /// <summary>
        ///     An un-signed long (64 bit)
        /// </summary>
        UnsignedLong,

        /// <summary>
        ///     A signed byte (8 bit)
        /// </summary>
        SignedByte,

        /// <summary>
        ///     A signed short (16 bit)
        /// </summary>
        SignedShort,

        /// <summary>
        ///     A signed integer (32 bit)
        /// </summary>
        SignedInteger,

        /// <summary>
        ///     A signed long (64 bit)
        /// </summary>
        SignedLong,

        /// <summary>
        ///     A single-precision floating point (32 bit)
        /// </summary>
        Single,

        /// <summary>
        ///     A double-precision floating point (64 bit)
        /// </summary>
        Double,

        /// <summary>
        ///     A JSON value
        /// </summary>
        Json,

        /// <summary>
        ///     A string
        /// </summary>
        String,

        /// <summary>
        ///     The name of an enumeration member, kept as text
        /// </summary>
        Enumeration,

        /// <summary>
        ///     A boolean value
        /// </summary>
        Boolean,

        Object,

        Guid
    }
}
