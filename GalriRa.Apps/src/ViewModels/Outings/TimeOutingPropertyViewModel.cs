/*
 * Shows a Time-quantity property as a duration: a double value is read as seconds, and the
 * metadata display format is applied to the resulting TimeSpan.
 */
using System;

using GalriRa.Apps.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags;
using GalriRa.Tags.Schema;

using Qualefen;
using Qualefen.Attributes;
using Qualefen.Threading;

namespace GalriRa.Apps.ViewModels.Outings
{
  /// <summary>
  /// A <see cref="ITimeOutingPropertyViewModel"/> implementation.
  /// </summary>
  public class TimeOutingPropertyViewModel : OutingPropertyViewModel, ITimeOutingPropertyViewModel
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="TimeOutingPropertyViewModel"/> class.
    /// </summary>
    public TimeOutingPropertyViewModel([ValidatedNotNull] IOutingProperty outingProperty, [ValidatedNotNull] IOutingPropertyMetadata outingPropertyMetadata, [ValidatedNotNull] Lazy<IDispatcher> dispatcher)
      : base(outingProperty, outingPropertyMetadata, dispatcher)
    {
      // Other quantities are refused rather than displayed with a unit.
      if(outingProperty.QuantityTag != QuantityTags.Time)
      {
        throw new NotSupportedException("outingProperty must have a quantity of Time.");
      }

      var boxedValue = outingProperty.BoxedValue;

      // Only a boxed double is converted; any other type, or null, leaves Value null and RawValue
      // unset.
      if(boxedValue is double doubleValue)
      {
        // For example, 90.5 becomes 1 minute 30.5 seconds.
        var timespan = TimeSpan.FromSeconds(doubleValue);

        this.RawValue = timespan;
        boxedValue = this.TryFormatValue(timespan);
      }
      else
      {
        boxedValue = null;
      }

      this.Value = boxedValue ;
      // No unit is shown, since the duration carries its own.
      this.UnitTag = UnitTags.None;
    }
  }
}
