using System.Collections.Generic;

namespace GalriRa.DataAccess.Documents.Collections
{
    /// <summary>
    /// Builds the video image collection bound to an outing. When no images are passed, the
    /// collection is created empty.
    /// </summary>
    public interface IVideoImagesFactory
    {
        /// <summary>
        /// Returns an instance of <see cref="IVideoImages"/> initialized with given collection.
        /// </summary>
        /// <param name="outing">The outing the collection will be associated with.</param>
        /// <param name="videoImages">An optional <see cref="IEnumerable{IVideoImage}"/>
        /// to initialize the videoImages collection with.</param>
        IVideoImages Create(
            IOuting outing,
            IEnumerable<IVideoImage>? videoImages = null);
    }
}
