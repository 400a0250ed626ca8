using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.InternalDocuments.Translators;

namespace GalriRa.DataAccess.Extensions
{
    /// <summary>
    /// The conversions between <see cref="OutingTrackType"/> and <see cref="OutingTypeTag"/> that
    /// <see cref="OutingTranslator"/> performs, as extension methods.
    /// </summary>
    public static class OutingTrackTypeExtensions
    {
        public static OutingTrackType ToOutingTrackType(this OutingTypeTag typeTag) => OutingTranslator.ToOutingTrackType(typeTag);

        public static OutingTypeTag FromOutingTrackType(this OutingTrackType outingTrackType) => OutingTranslator.FromOutingTrackType(outingTrackType);
    }
}
