using System;
using System.Drawing;

namespace GalriRa.Drawing
{
    /// <summary>
    /// Records drawing commands into an IPicture. BeginRecording must come before EndRecording, and
    /// the returned canvas is used only in between.
    /// </summary>
    public interface IPictureRecorder : IDisposable
    {
        /// <summary>
        /// Starts a new recording, returning the canvas used to record it.
        /// </summary>
        /// <param name="cullRect">A rectangle that is used to cull while recording.</param>
        /// <returns>An <see cref="ICanvas"/> to be used for the recording.</returns>
        ICanvas BeginRecording(RectangleF cullRect);

        IPicture EndRecording();
    }
}
