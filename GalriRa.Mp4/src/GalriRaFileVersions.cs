using System;

namespace GalriRa.Mp4
{
    /// <summary>
    /// Known versions.
    /// </summary>
    public static class GalriRaFileVersions
    {
        /// <summary>
        /// Version 4.
        /// </summary>
        public static readonly Version V4 = new Version(4,0);
        
        /// <summary>
        /// Version 5.
        /// </summary>
        public static readonly Version V5 = new Version(5,0);
    }
}
