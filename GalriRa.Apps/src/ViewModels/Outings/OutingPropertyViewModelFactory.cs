/*
 * Creates the view model for one outing property identified by a tag. The metadata is looked up
 * first. A new outing data provider is then created for the outing, initialized and asked for the
 * property. If either lookup fails, the result is (false, null). The property's data type and
 * quantity decide which of the three factory delegates builds the view model.
 */
using System.Threading;
using System.Threading.Tasks;

using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Apps.Data.Repositories;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags;

using Qualefen;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.Apps.ViewModels.Outings
{
  /// <summary>
  /// A <see cref="IOutingPropertyViewModelFactory"/> implementation.
  /// </summary>
  public class OutingPropertyViewModelFactory : IOutingPropertyViewModelFactory
  {
    private readonly IOutingPropertyMetadataRepository m_outingPropertyMetadataRepository;
    private readonly OutingDataProviderFactory m_outingDataProviderFactory;
    private readonly DefaultOutingPropertyViewModelFactory m_defaultOutingPropertyViewModelFactory;
    private readonly TimeOutingPropertyViewModelFactory m_timeOutingPropertyViewModelFactory;
    private readonly NumericalOutingPropertyViewModelFactory m_numericalOutingPropertyViewModelFactory;

    /// <summary>
    /// Initializes a new instance of the <see cref="OutingPropertyViewModelFactory"/> class.
    /// </summary>
    public OutingPropertyViewModelFactory(IOutingPropertyMetadataRepository outingPropertyMetadataRepository, OutingDataProviderFactory outingDataProviderFactory, DefaultOutingPropertyViewModelFactory defaultOutingPropertyViewModelFactory, TimeOutingPropertyViewModelFactory timeOutingPropertyViewModelFactory, NumericalOutingPropertyViewModelFactory numericalOutingPropertyViewModelFactory)
    {
      m_outingPropertyMetadataRepository = outingPropertyMetadataRepository.ThrowIfNull(nameof(outingPropertyMetadataRepository));
      m_outingDataProviderFactory = outingDataProviderFactory.ThrowIfNull(nameof(outingDataProviderFactory));
      m_defaultOutingPropertyViewModelFactory = defaultOutingPropertyViewModelFactory.ThrowIfNull(nameof(defaultOutingPropertyViewModelFactory));
      m_timeOutingPropertyViewModelFactory = timeOutingPropertyViewModelFactory.ThrowIfNull(nameof(timeOutingPropertyViewModelFactory));
      m_numericalOutingPropertyViewModelFactory = numericalOutingPropertyViewModelFactory.ThrowIfNull(nameof(numericalOutingPropertyViewModelFactory));
    }

    /// <inheritdoc />
    public async Task<(bool, IOutingPropertyViewModel)> TryCreateAsync(string tag, IOuting outing, CancellationToken cancellationToken = default)
    {
      // A null or whitespace tag, or a null outing, throws instead of returning false.
      tag.ThrowIfNullOrWhiteSpace(nameof(tag));
      outing.ThrowIfNull(nameof(outing));

      // Done before any provider is created, so an unknown tag loads no outing data.
      var (found, outingPropertyMetadata) = m_outingPropertyMetadataRepository.TryGet(tag);

      if(!found)
      {
        return (false, null);
      }

      // Only the outing is supplied; the other two arguments are null.
      var outingDataProvider = m_outingDataProviderFactory(outing, null, null);

      // The provider is initialized before the property is loaded from it.
      await outingDataProvider.InitializeAsync(cancellationToken).ConfigureAwait(false);

      var (propertyFound, outingProperty) = await outingDataProvider.TryLoadOutingPropertyAsync(tag, cancellationToken).ConfigureAwait(false);

      if(!propertyFound)
      {
        return (false, null);
      }

      // Non-numeric properties go to the default view model, numeric ones with the Time quantity
      // go to the time view model, and any other numeric property goes to the numerical one. For
      // example, a numeric Time property yields a view model that shows seconds as a TimeSpan.
      var isNumeric = outingProperty.DataType.IsNumeric();

      IOutingPropertyViewModel viewModel = null;

      if(!isNumeric)
      {
        viewModel = m_defaultOutingPropertyViewModelFactory(outingProperty, outingPropertyMetadata);
      }
      else if(outingProperty.QuantityTag == QuantityTags.Time)
      {
        // This check ensures the time view model's constructor, which throws for other quantities,
        // only receives Time properties.
        viewModel = m_timeOutingPropertyViewModelFactory(outingProperty, outingPropertyMetadata);
      }
      else
      {
        viewModel = m_numericalOutingPropertyViewModelFactory(outingProperty, outingPropertyMetadata);
      }

      return (true, viewModel);
    }
  }
}
