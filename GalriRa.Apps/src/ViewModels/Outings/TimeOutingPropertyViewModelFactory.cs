/*
 * A delegate that builds a time property view model from a property and its metadata.
 */
using GalriRa.Apps.Data;
using GalriRa.DataAccess.Documents;

namespace GalriRa.Apps.ViewModels.Outings
{
    public delegate ITimeOutingPropertyViewModel TimeOutingPropertyViewModelFactory(IOutingProperty outingProperty, IOutingPropertyMetadata outingPropertyMetadata);
}
