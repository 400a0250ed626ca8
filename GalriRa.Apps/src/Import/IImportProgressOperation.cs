/*
 * Defines an import operation that reports ImportProgressInfo and can update its description. It
 * comes with a factory taking the total import count and a deferred description, and with a
 * generator of display names for outings.
 */
using System;
using GalriRa.Apps.Operations;
using GalriRa.DataAccess.Documents;

namespace GalriRa.Apps.Import
{
    public interface IImportProgressOperation : IProgressOperation<ImportProgressInfo>
    {
        void UpdateDescription(string progressDescription);
    }

    public delegate IImportProgressOperation ImportProgressOperationFactory(int totalImportCount, Func<string> importProgressDescriptionFactory);

    public interface IOutingDisplayNameGenerator
    {
        string Generate(IOuting outing);
    }
}
