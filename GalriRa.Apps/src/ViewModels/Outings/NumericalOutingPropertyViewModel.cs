/*
 * Displays a numeric outing property in the unit the current unit scheme prefers. The constructor
 * parses the stored value once into an SI double, looks up the quantity's SI unit, applies the
 * current scheme and subscribes to scheme changes. Each change converts from the stored SI value
 * again, so conversions never compound. Dispose removes the subscription.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using GalriRa.Apps.Data;
using GalriRa.Apps.Sessions;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;

using Qualefen;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Services;
using Qualefen.Threading;

namespace GalriRa.Apps.ViewModels.Outings
{
  /// <summary>
  /// A <see cref="INumericalOutingPropertyViewModel"/> implementation.
  /// </summary>
  public class NumericalOutingPropertyViewModel : OutingPropertyViewModel, IDisposable, INumericalOutingPropertyViewModel
  {
    private readonly IUnitSchemeSession m_unitSchemeSession;
    private readonly IUnitsDatabaseService m_unitsDatabaseService;
    /// <summary>
    /// Null when the stored value is null or cannot be converted; in that case RawValue and Value
    /// are left unset and only the unit changes.
    /// </summary>
    private readonly double? m_siValue;
    private readonly UnitTag m_siUnitTag;
    private bool m_isDisposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="NumericalOutingPropertyViewModel"/> class.
    /// </summary>
    public NumericalOutingPropertyViewModel(IUnitSchemeSession unitSchemeSession, IUnitsDatabaseService unitsDatabaseService, [ValidatedNotNull] Lazy<IDispatcher> dispatcher, [ValidatedNotNull] IOutingProperty outingProperty, [ValidatedNotNull] IOutingPropertyMetadata outingPropertyMetadata)
      : base(outingProperty, outingPropertyMetadata, dispatcher)
    {
      m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull(nameof(unitsDatabaseService));
      m_unitSchemeSession = unitSchemeSession.ThrowIfNull(nameof(unitSchemeSession));

      if(outingProperty.BoxedValue != null)
      {
        m_siValue = ParseValue(outingProperty.BoxedValue);
      }

      m_siUnitTag = m_unitsDatabaseService.GetSiUnit(outingProperty.QuantityTag);

      this.UpdateValueAndUnitTag(unitSchemeSession.UnitSchemeTag.Value);

      m_unitSchemeSession.UnitSchemeTag.ValueChanged += this.UnitSchemeSession_UnitSchemeTag_ValueChanged;
    }

    [ExcludeFromCodeCoverage]
    private static double? ParseValue(object value)
    {
      try
      {
        // Uses the invariant culture, so the string "1.5" parses to 1.5 whatever the user's
        // culture is.
        return Convert.ToDouble(value, CultureInfo.InvariantCulture);
      }
      catch(Exception ex) when(ex is FormatException || ex is InvalidCastException || ex is OverflowException)
      {
        // Only these three conversion failures map to null; any other exception propagates.
        return null;
      }
    }

    /// <inheritdoc />
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Dispose of the resources used by the receiver.
    /// </summary>
    /// <param name="disposing">
    /// <see langword="true"/> if the receiver is being disposing; otherwise, <see langword="false"/>.
    /// </param>
    protected virtual void Dispose(bool disposing)
    {
      if(!m_isDisposed && disposing)
      {
        // Set first so the unsubscription runs at most once.
        m_isDisposed = true;

        // Removes the session's reference to this view model, so later scheme changes no longer
        // update it.
        m_unitSchemeSession.UnitSchemeTag.ValueChanged -= this.UnitSchemeSession_UnitSchemeTag_ValueChanged;
      }
    }

    private void UnitSchemeSession_UnitSchemeTag_ValueChanged(object sender, ValueChangedEventArgs<UnitSchemeTag> e) => this.UpdateValueAndUnitTag(e.NewValue);

    private void UpdateValueAndUnitTag(UnitSchemeTag unitSchemeTag)
    {
      // A default scheme tag leaves every property unchanged.
      if(unitSchemeTag != default)
      {
        // This may yield null, in which case the unit falls back to the SI unit below.
        var preferredUnitTag = this.OutingPropertyMetadata.GetUnitFor(unitSchemeTag);

        if(m_siValue.HasValue)
        {
          // Make sure the value is displayed in the preferred unit.
          var value = m_unitsDatabaseService.Convert(m_siValue.Value, m_siUnitTag, preferredUnitTag);
          // RawValue holds the converted number, and Value holds its display-formatted form.
          this.RawValue = value;
          this.Value = this.TryFormatValue(value);
        }

        // Display the unit associated with the value.
        this.UnitTag = preferredUnitTag ?? m_siUnitTag;
      }
    }
  }
}
