using System;

namespace GalriRa.Drawing
{
    /// <summary>
    /// Image filter made by an <see cref="IImageFilterFactory"/> and set on a style; disposing it
    /// releases the filter.
    /// </summary>
    public interface IImageFilter : IDisposable
    {
    }
}
