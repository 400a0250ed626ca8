using System;

namespace GalriRa.Drawing
{
    /// <summary>
    /// Mask filter made by an <see cref="IMaskFilterFactory"/> and set on a style; disposing it
    /// releases the filter.
    /// </summary>
    public interface IMaskFilter : IDisposable
    {
    }
}
