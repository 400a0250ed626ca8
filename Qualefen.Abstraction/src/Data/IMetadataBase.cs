using System.Drawing;
using GalriRa.Tags.Schema;

namespace Qualefen.Data
{
    /// <summary>
    /// Display metadata for a channel tag: its quantity, format string, default colour and the unit
    /// to show under each unit scheme.
    /// </summary>
    public interface IMetadataBase
    {
        /// <summary>
        /// Tag identifying the channel this metadata describes.
        /// </summary>
        string Tag { get; }

        /// <summary>
        /// Quantity that selects which units are valid for this channel.
        /// </summary>
        QuantityTag QuantityTag { get; }

        /// <summary>
        /// Format string used when displaying the value.
        /// </summary>
        string DisplayFormatString { get; }

        /// <summary>
        /// Colour used when the user has chosen none.
        /// </summary>
        Color DefaultColor { get; }

        /// <summary>
        ///     Obtain the unit tag for the given scheme, or null when there is no wish of displaying a unit
        /// </summary>
        /// <param name="unitSchemeTag">Unit scheme</param>
        /// <returns>Default unit tag in the given scheme</returns>
        UnitTag? GetUnitFor(UnitSchemeTag unitSchemeTag);

        /// <summary>
        ///     Set the unit tag for the given unit scheme. Setting this with a <code>null</code> unit tag is defined to mean no
        ///     unit tag.
        /// </summary>
        /// <param name="unitSchemeTag">Unit scheme to set</param>
        /// <param name="unitTag">Unit tag to set</param>
        void RegisterUnitScheme(UnitSchemeTag unitSchemeTag, UnitTag unitTag);
    }
}
