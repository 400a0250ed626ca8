/*
 * Compile-time version constants for the Windows App SDK release, including a packed major/minor
 * value.
 */
namespace Microsoft.WindowsAppSDK
{
    internal class Release
    {
        internal const ushort Major = 1;
        internal const ushort Minor = 7;
        internal const ushort Patch = 1107;
        /// <summary>
        /// Major sits in the upper 16 bits and Minor in the lower, so (1 &lt;&lt; 16) + 7 = 65543;
        /// update it by hand with Major and Minor.
        /// </summary>
        internal const uint MajorMinor = (1 << 16) + 7;
        internal const string Channel = "stable";
        internal const string VersionTag = "";
        internal const string VersionShortTag = "";
        internal const string FormattedVersionTag = "";
        internal const string FormattedVersionShortTag = "";
    }
}
