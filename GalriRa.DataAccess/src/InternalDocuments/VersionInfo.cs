/*
 * Stored pair of name and version strings, with no validation.
 */
namespace GalriRa.DataAccess.InternalDocuments;

public class VersionInfo
{
    public string Name { get; set; }

    public string Version { get; set; }
}
