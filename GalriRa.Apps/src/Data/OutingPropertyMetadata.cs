/*
 * Outing property metadata with a display name looked up in the application's resources by key,
 * plus a per-value format hook. Here GetDisplayFormatStringFor ignores the value and returns the
 * fixed display format string; subclasses override it to choose a format from the value.
 */
using System.Drawing;
using Qualefen.Collections.Generic.Factories;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Logging;
using System;
using System.Globalization;
using Qualefen.Extensions;

namespace GalriRa.Apps.Data;

public class OutingPropertyMetadata : MetadataBase, IOutingPropertyMetadata
{
    #region Constructors

    public OutingPropertyMetadata(
        string tag,
        string nameKey,
        QuantityTag quantityTag,
        string? displayFormatString,
        Color defaultColor,
        IDictionaryFactory dictionaryFactory,
        Lazy<ILogger> logger) : base(tag, quantityTag, displayFormatString, defaultColor, dictionaryFactory, logger)
    {
        // A blank key fails here at construction rather than later, on the first read of Name.
        nameKey.ThrowIfNullOrWhiteSpace(nameof(nameKey));

        // The name is looked up on every read, so it follows the UI culture current at that time.
        this.NameFactory = () => Resources.ResourceManager.GetString(nameKey, CultureInfo.CurrentUICulture)!;
    }

    #endregion

    #region Instance methods

    public string Name => this.NameFactory();

    /// <summary>
    /// The setter is public, so assigning another delegate changes what Name returns from then on.
    /// </summary>
    public Func<string> NameFactory { get; set; }

    public virtual string GetDisplayFormatStringFor(object value)
    {
        return this.DisplayFormatString;
    }

    #endregion
}
