using System;

namespace GalriRa.DataAccess.Documents.Collections
{
    /// <summary>
    /// An outing's video images, keyed by position.
    /// </summary>
    public interface IVideoImages : IConcurrentSubDocumentDictionary<TimeSpan, IVideoImage>
    {
    }
}
