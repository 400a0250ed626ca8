/*
 * Opens a writer stream for a path; disposing the Owned wrapper releases it.
 */
using Autofac.Features.OwnedInstances;

namespace GalriRa.Drawing
{
    public delegate Owned<IFileWriterStream> FileWriterStreamFactory(string filePath);
}
