/*
 * Builds the two thumbnails of one document, PNG and SVG, by calling the thumbnail factory once
 * per extension with the same parent. Both arguments are checked before either thumbnail is made,
 * so a failure never leaves a half-built pair.
 */
using GalriRa.Persistence.Sync;
using System;

namespace GalriRa.Persistence.Documents
{
    public delegate IThumbnails ThumbnailsFactory(ISyncable parentDocument);

    public class Thumbnails : IThumbnails
    {
        /// <summary>
        /// Extensions have no leading dot because Thumbnail inserts the dot itself.
        /// </summary>
        private const string s_pngFileExtension = "png";
        private const string s_svgFileExtension = "svg";

        public Thumbnails(ISyncable parentDocument, ThumbnailFactory thumbnailFactory)
        {
            if (parentDocument == null)
            {
                throw new ArgumentNullException(nameof(parentDocument));
            }

            if (thumbnailFactory == null)
            {
                throw new ArgumentNullException(nameof(thumbnailFactory));
            }

            PngThumbnail = thumbnailFactory(parentDocument, s_pngFileExtension);
            SvgThumbnail = thumbnailFactory(parentDocument, s_svgFileExtension);
        }

        public IThumbnail PngThumbnail { get; }

        public IThumbnail SvgThumbnail { get; }
    }
}
