/*
 * Concurrent collection of video images keyed by their Position time; an outing is required at
 * construction.
 */
using System;
using System.Collections.Generic;
using Qualefen.Attributes;
using Qualefen.Extensions;

namespace GalriRa.DataAccess.Documents.Collections
{
    public class VideoImages : ConcurrentSubDocumentDictionary<TimeSpan, IVideoImage>, IVideoImages
    {
        public VideoImages(IOuting outing, IEnumerable<IVideoImage> videoImages = null)
        {
            if (outing == null)
            {
                throw new ArgumentNullException(nameof(outing));
            }

            if (videoImages != null)
            {
                foreach (var videoImage in videoImages)
                {
                    // Two images at the same position cannot both be stored: the first is kept and
                    // later ones are skipped. Null entries throw.
                    TryAdd(videoImage);
                }
            }
        }
        
        protected override TimeSpan ExtractKey([ValidatedNotNull] IVideoImage value)
        {
            return value.Position;
        }
        
        /// <summary>
        /// Forwards to ConcurrentDictionary.TryAdd, which returns false when the position is
        /// already taken.
        /// </summary>
        bool IConcurrentSubDocumentDictionary<TimeSpan, IVideoImage>.TryAdd(TimeSpan key, IVideoImage subDocument)
        {
            return base.TryAdd(key, subDocument);
        }
    }
}
