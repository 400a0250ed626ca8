/*
 * Removes an optional platform-specific prefix from file paths before they are matched against an
 * album. The base prefix is empty; subclasses override CopyFilePrefix.
 */
using System;

namespace GalriRa.Plugins.MediaManager.FilingSystem
{
    public interface IPlatformFilingInfo
    {
        string StripCopyFilePrefix(string filePath);
    }

    public class PlatformFilingInfo : IPlatformFilingInfo
    {
        protected virtual string CopyFilePrefix { get; } = string.Empty;

        public string StripCopyFilePrefix(string filePath)
        {
            if (filePath is null)
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            // The match ignores case. With the empty default, every path matches and the Substring
            // returns the path unchanged.
            if (filePath.StartsWith(CopyFilePrefix, StringComparison.OrdinalIgnoreCase))
            {
                filePath = filePath.Substring(CopyFilePrefix.Length, filePath.Length - CopyFilePrefix.Length);
            }

            return filePath;
        }
    }
}
