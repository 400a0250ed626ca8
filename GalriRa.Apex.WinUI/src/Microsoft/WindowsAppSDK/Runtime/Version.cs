/*
 * Runtime version held as four 16-bit parts, one packed 64-bit value and a dotted string.
 */
namespace Microsoft.WindowsAppSDK.Runtime
{
    internal class Version
    {
        internal const ushort Major = 7000;
        internal const ushort Minor = 676;
        internal const ushort Build = 1651;
        internal const ushort Revision = 0;
        /// <summary>
        /// Each part takes 16 bits, with Major highest and Revision lowest.
        /// </summary>
        internal const ulong UInt64 = (((ulong)Major) << 48) | (((ulong)Minor) << 32) | (((ulong)Build) << 16) | (ulong)Revision;
        /// <summary>
        /// Not derived from the fields above, so keep it in step with them.
        /// </summary>
        internal const string DotQuadString = "7000.676.1651.0";
    }
}
