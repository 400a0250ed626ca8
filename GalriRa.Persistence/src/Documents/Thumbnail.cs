/*
 * Derives a document's thumbnail file name from the parent's id and reports the thumbnail as
 * persisted when the parent's attachments contain that name.
 */
using GalriRa.Persistence.Sync;
using Qualefen.Extensions;
using System;
using System.Globalization;

namespace GalriRa.Persistence.Documents
{
    public delegate IThumbnail ThumbnailFactory(ISyncable parentDocument, string fileExtension);

    public class Thumbnail : IThumbnail
    {
        private readonly ISyncable m_parentDocument;

        public Thumbnail(ISyncable parentDocument, string fileExtension)
        {
            fileExtension.ThrowIfNullOrWhiteSpace(nameof(fileExtension));
            m_parentDocument = parentDocument ?? throw new ArgumentNullException(nameof(parentDocument));
            // The id uses the lowercase, hyphenated D format, so a png thumbnail becomes
            // "<id>_thumbnail.png".
            FileName = $"{parentDocument.Id.ToString("D", CultureInfo.InvariantCulture)}_thumbnail.{fileExtension}";
        }

        public string FileName { get; }

        /// <summary>
        /// This is re-evaluated on every read, so it follows later adds and removals. A missing
        /// attachments collection reads as false.
        /// </summary>
        public bool IsPersisted => m_parentDocument?.Attachments?.Contains(FileName) ?? false;
    }
}
