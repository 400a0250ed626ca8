// Stand-in for Microsoft.AppCenter.Crashes (package not served; the service it reported to is
// retired). Only the members AppCenterWrapper uses: the attachments callback that a crash report
// would ask for its files, the report it is handed, and a binary attachment. Nothing is sent.
namespace Microsoft.AppCenter.Crashes;

public static class Crashes
{
    public static Func<ErrorReport, IEnumerable<ErrorAttachmentLog>> GetErrorAttachments { get; set; }
}

public class ErrorReport
{
}

/// <summary>
/// With nothing sent, an attachment keeps none of what it is made from.
/// </summary>
public class ErrorAttachmentLog
{
    public static ErrorAttachmentLog AttachmentWithBinary(byte[] data, string fileName, string contentType)
        => new();
}
