/*
 * Turns a COMException raised by the WinRT component into a PipelineException. The message comes
 * from mapping the HResult onto ErrorCode, and the COM exception is kept as the inner exception.
 */
using GalriRa.Overlays.Exceptions;
using GalriRa.Overlays.Windows.WinRTComponent;
using Qualefen.Extensions;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GalriRa.Overlays.Windows.Pipeline
{
    public static class COMExceptionExtensions
    {
        #region Fields

        private const string s_defaultMessage = "Exception in WinRT component.";

        /// <summary>
        /// Only these three codes have specific text. Any other defined code still gets the default
        /// message.
        /// </summary>
        private static readonly Dictionary<ErrorCode, string> s_errorDescriptions = new()
        {
            [ErrorCode.COMPOSITOR_INVALID_PROPERTY_SET] = "The compositor was configured with an invalid property set; either a required property is missing or of the wrong type. See logs for more details.",
            [ErrorCode.COMPOSITOR_COULD_NOT_LOCK_SURFACE] = "The compositor could not access surface. See logs for more details.",
            [ErrorCode.COMPOSITOR_COULD_NOT_INVOKE_RENDER_CALLBACK] = "The compositor could not invoke render callback. See logs for more details."
        };

        #endregion Fields

        #region Public Methods

        public static PipelineException ToPipelineException(this COMException comException)
        {
            _ = comException.ThrowIfNull(nameof(comException));

            // Default exception message if we can't determine a more specific error type
            string? exMessage = null;
            
            // IsDefined guards the cast. An HResult outside ErrorCode, or a defined code missing
            // from the table, leaves exMessage null.
            if (Enum.IsDefined(typeof(ErrorCode), comException.HResult) &&
                s_errorDescriptions.TryGetValue((ErrorCode)comException.HResult, out string? errorDescription))
            {
                exMessage = errorDescription;
            }

            return new PipelineException(exMessage ?? s_defaultMessage, comException);
        }

        #endregion Public Methods
    }
}
