using System;
using System.Drawing;

namespace GalriRa.Drawing
{
    /// <summary>
    /// Recorded drawing that can be replayed on a canvas; a null CullRect means no bounds are
    /// given.
    /// </summary>
    public interface IPicture : IDisposable
    {
        /// <summary>
        /// Gets the abstract bounds of the <see cref="IPicture"/>. Drawing in a <see cref="IPictureRecorder" /> can be
        /// culled to accurately fit within, the same should be respected while drawing the picture to a
        /// <see cref="ICanvas"/>.
        /// </summary>
        RectangleF? CullRect { get; }
    }
}
