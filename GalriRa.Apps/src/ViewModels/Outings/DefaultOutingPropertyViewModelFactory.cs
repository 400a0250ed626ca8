/*
 * A delegate that builds a default property view model from an outing property and its metadata.
 */
using GalriRa.Apps.Data;
using GalriRa.DataAccess.Documents;

namespace GalriRa.Apps.ViewModels.Outings
{
    public delegate IDefaultOutingPropertyViewModel DefaultOutingPropertyViewModelFactory(IOutingProperty outingProperty, IOutingPropertyMetadata outingPropertyMetadata);
}
