/*
 * Shows a non-numeric outing property as it is stored, applying the metadata display format when
 * the value is formattable, with the SI unit of its quantity as the unit.
 */
using System;

using GalriRa.Apps.Data;
using GalriRa.DataAccess.Documents;

using Qualefen;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Services;
using Qualefen.Threading;

namespace GalriRa.Apps.ViewModels.Outings
{
  /// <summary>
  /// A <see cref="IDefaultOutingPropertyViewModel"/> implementation.
  /// </summary>
  public class DefaultOutingPropertyViewModel : OutingPropertyViewModel, IDefaultOutingPropertyViewModel
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DefaultOutingPropertyViewModel"/> class.
    /// </summary>
    public DefaultOutingPropertyViewModel(IUnitsDatabaseService unitsDatabaseService, [ValidatedNotNull] Lazy<IDispatcher> dispatcher, [ValidatedNotNull] IOutingProperty outingProperty, [ValidatedNotNull] IOutingPropertyMetadata outingPropertyMetadata)
      : base(outingProperty, outingPropertyMetadata, dispatcher)
    {
      // Checked on its own because it is used only here and is not stored.
      _ = unitsDatabaseService.ThrowIfNull(nameof(unitsDatabaseService));

      var boxedValue = outingProperty.BoxedValue;

      // RawValue keeps the boxed value, while Value holds its formatted string, or the same object
      // when no format applies.
      this.RawValue = boxedValue;
      this.Value = this.TryFormatValue(boxedValue);
      this.UnitTag = unitsDatabaseService.GetSiUnit(outingProperty.QuantityTag);
    }
  }
}
