/*
 * Exposes the file path that the application options carry.
 */
namespace GalriRa.Apex.Core;

public interface IApplicationOptions
{
    string FilePath { get; }
}
