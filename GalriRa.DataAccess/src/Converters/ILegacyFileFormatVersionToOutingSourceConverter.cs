using System;
using GalriRa.DataAccess.InternalDocuments;
using GalriRa.Tags.Schema;

namespace GalriRa.DataAccess.Converters
{
    /// <summary>
    /// Defines the mechanism for mapping legacy file format versions to an <see cref="OutingSourceTag"/>.
    /// </summary>
    public interface ILegacyFileFormatVersionToOutingSourceConverter
    {
        /// <summary>
        /// Converts a <see cref="Version"/> to an <see cref="OutingSourceTag"/>.
        /// </summary>
        OutingSourceTag ConvertToOutingSourceTag(Version version);

        /// <summary>
        /// Converts a <see cref="VersionInfo"/> to an <see cref="OutingSourceTag"/>.
        /// </summary>
        OutingSourceTag ConvertToOutingSourceTag(VersionInfo versionInfo);
    }
}
