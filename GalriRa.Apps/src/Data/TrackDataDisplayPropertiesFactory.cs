/*
 * Delegate that builds track-data display properties from a tag, a quantity tag, a format string
 * and a default colour.
 */
using System.Drawing;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;

namespace GalriRa.Apps.Data
{
    public delegate ITrackDataDisplayProperties TrackDataDisplayPropertiesFactory(string tag, QuantityTag quantityTag, string displayFormatString, Color defaultColor);
}
