using System.CodeDom.Compiler;

namespace GalriRa.Tags
{
    /// <summary>
    /// Defines a set of camera notification tags knows to the Qualefen GalriRa parser.
    /// </summary>
    [GeneratedCode("GalriRa Code Generator", "2.0.1")]
    public static class OutingCaptureNotificationTags
    {
        /// <summary>Represents a command to stop an outing capture.</summary>
        public const string StopCapture = "com.qualefen.outing.capture.notification.stopcapture";
    }
}
