using System;
using System.Globalization;

using GalriRa.Apps.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;

using Qualefen;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Presentation;
using Qualefen.Threading;

namespace GalriRa.Apps.ViewModels.Outings
{
  /// <summary>
  /// A <see cref="IOutingPropertyViewModel"/> implementation.
  /// </summary>
  public abstract class OutingPropertyViewModel : NotificationObject, IOutingPropertyViewModel
  {
    #region Fields
    private object m_value;
    private object m_rawValue;
    private UnitTag m_unitTag;
    #endregion // Fields

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="OutingPropertyViewModel"/> class.
    /// </summary>
    protected OutingPropertyViewModel(IOutingProperty outingProperty, IOutingPropertyMetadata outingPropertyMetadata, [ValidatedNotNull] Lazy<IDispatcher> dispatcher)
      : base(dispatcher)
    {
      // The property is validated here but not stored; derived classes read what they need in
      // their own constructors.
      _ = outingProperty.ThrowIfNull(nameof(outingProperty));

      this.OutingPropertyMetadata = outingPropertyMetadata.ThrowIfNull(nameof(outingPropertyMetadata));
    }
    #endregion // Constructors

    #region Methods

    /// <summary>
    /// Tries to format the specified <paramref name="value"/>.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns>The specified <paramref name="value"/> formatted as a <see cref="string"/>; otherwise the value itself.</returns>
    protected object TryFormatValue(object value)
    {
      // Format the value according to the metadata.
      var format = this.OutingPropertyMetadata.GetDisplayFormatStringFor(value);

      // Without a usable format, or for a non-formattable value, the value is returned unchanged
      // rather than as a string.
      if(!String.IsNullOrWhiteSpace(format))
      {
        if(value is IFormattable formattable)
        {
          // Value is formattable, format it.
          value = formattable.ToString(format, CultureInfo.CurrentCulture);
        }
      }

      return value;
    }

    #endregion // Methods

    #region Properties

    /// <inheritdoc />
    public string Name => this.OutingPropertyMetadata.Name;

    /// <inheritdoc />
    public object Value
    {
      get => m_value;
      protected set => this.SetProperty(ref m_value, value);
    }

    /// <inheritdoc />
    public object RawValue
    {
      get => m_rawValue;
      protected set => this.SetProperty(ref m_rawValue, value);
    }

    /// <inheritdoc />
    public UnitTag UnitTag
    {
      get => m_unitTag;
      protected set => this.SetProperty(ref m_unitTag, value);
    }

    /// <summary>
    /// Gets the <see cref="IOutingPropertyMetadata"/> providing metadata about the property.
    /// </summary>
    protected IOutingPropertyMetadata OutingPropertyMetadata { get; }
    #endregion // Properties
  }
}
