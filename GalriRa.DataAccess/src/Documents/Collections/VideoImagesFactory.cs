/*
 * Creates a VideoImages collection for the given outing, seeded with the given images, which may
 * be null.
 */
using System.Collections.Generic;

namespace GalriRa.DataAccess.Documents.Collections
{
    public class VideoImagesFactory : IVideoImagesFactory
    { 
        public IVideoImages Create(IOuting outing, IEnumerable<IVideoImage> videoImages)
        {
            return new VideoImages(outing, videoImages);
        }
    }
}
