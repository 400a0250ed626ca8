/*
 * Reads the version information box body as five consecutive fields: a format version through the
 * format reader, three version values through one shared version reader, and a null-terminated
 * UTF-8 name. No field is looked up by position, and each read starts where the previous one
 * ended, so the order of these calls is the on-disk layout.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    /// <summary>
    /// Reader for <see cref="GalriRaVersionInformationBox"/>.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "In the interests of clearer layout.")]
    public class GalriRaVersionInformationBoxReader : BoxReader<GalriRaVersionInformationBox>, IGalriRaVersionInformationBoxReader
    {
        /// <inheritdoc/>
        [ExcludeFromCodeCoverage]
        public GalriRaVersionInformationBoxReader(IFormatVersionReader formatVersionReader, IVersionTypeReader versionTypeReader)
        {
            m_formatVersionReader = formatVersionReader ?? throw new ArgumentNullException(nameof(formatVersionReader));
            m_versionTypeReader = versionTypeReader ?? throw new ArgumentNullException(nameof(versionTypeReader));
        }

        /// <inheritdoc/>
        protected override GalriRaVersionInformationBox ReadBox([ValidatedNotNull] BoxMetadata boxMetadata, [ValidatedNotNull] IStreamReader streamReader)
        {
            // The format version comes first and uses its own reader, separate from the three
            // version-type fields that follow.
            var galriRaFormatVersion = m_formatVersionReader.Read(streamReader);
            var galriRaSoftwareVersion = m_versionTypeReader.Read(streamReader);
            // The same version reader is called three times in a row, so all three values have the
            // same type; swapping two of these lines would pass them to the wrong constructor
            // arguments without any error.
            var qualefenAssemblyVersion = m_versionTypeReader.Read(streamReader);
            var eddyAssemblyVersion = m_versionTypeReader.Read(streamReader);
            // The name runs up to the first zero byte, so it cannot itself contain a null
            // character.
            string customName = streamReader.ReadNullTerminatedUtf8String();

            return new GalriRaVersionInformationBox
                (
                    galriRaFormatVersion,
                    galriRaSoftwareVersion,
                    qualefenAssemblyVersion,
                    eddyAssemblyVersion,
                    customName
                );
        }

        private readonly IFormatVersionReader m_formatVersionReader;
        private readonly IVersionTypeReader m_versionTypeReader;
    }
}
