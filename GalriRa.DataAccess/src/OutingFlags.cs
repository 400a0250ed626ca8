using System;

namespace GalriRa.DataAccess
{
    /// <summary>
    /// Denotes the state flags of an outing.
    /// </summary>
    [Flags]
    public enum OutingFlags
    {
        /// <summary>
        /// This is a flags enum, so values must stay distinct powers of two to combine.
        /// </summary>
        None = 0,
        New = 1,
        ReImport = 2,
    }
}
