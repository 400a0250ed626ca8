/*
 * Picks the outing source of legacy data from a file format version. Anything below 4.0, or with
 * no usable version, maps to Pdr1 and the rest to Pdr2. The VersionInfo overload parses its string
 * and defers to the Version overload.
 */
using GalriRa.DataAccess.InternalDocuments;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using System;

namespace GalriRa.DataAccess.Converters
{
    /// <inheritdoc />
    public class LegacyFileFormatVersionToOutingSourceConverter : ILegacyFileFormatVersionToOutingSourceConverter
    {
        /// <summary>
        /// The file version at which PDR2 was used to dump PDR1 data.
        /// </summary>
        private static readonly Version s_pdr2FileVersion = new Version(4, 0);

        /// <inheritdoc />
        public OutingSourceTag ConvertToOutingSourceTag(Version version)
        {
            // "4.0" parses equal to s_pdr2FileVersion, so it is not less and gives Pdr2, while
            // "3.9" gives Pdr1.
            return version == null || version < s_pdr2FileVersion ? OutingSourceTags.Pdr1 : OutingSourceTags.Pdr2;
        }

        /// <inheritdoc />
        public OutingSourceTag ConvertToOutingSourceTag(VersionInfo versionInfo)
        {
            // A null versionInfo, a null string or text not in major.minor form, such as "4", all
            // fail parsing and end up as Pdr1.
            if (!Version.TryParse(versionInfo?.Version, out var info))
            {
                info = null;
            }

            return ConvertToOutingSourceTag(info);
        }
    }
}
