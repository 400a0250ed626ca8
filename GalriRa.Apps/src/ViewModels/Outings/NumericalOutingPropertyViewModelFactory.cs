/*
 * A delegate that builds a numerical property view model from an outing property and its metadata.
 */
using GalriRa.Apps.Data;
using GalriRa.DataAccess.Documents;

namespace GalriRa.Apps.ViewModels.Outings
{
    /// <summary>
    /// Takes the same two arguments as the default and time factory delegates.
    /// </summary>
    public delegate INumericalOutingPropertyViewModel NumericalOutingPropertyViewModelFactory(IOutingProperty outingProperty, IOutingPropertyMetadata outingPropertyMetadata);
}
