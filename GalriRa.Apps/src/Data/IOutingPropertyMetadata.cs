/*
 * Describes how an outing property is named and formatted for display, along with factory
 * delegates that build such metadata from a tag, a name key and a default colour.
 */
using System;
using System.Drawing;
using Qualefen.Data;
using GalriRa.Tags.Schema;

namespace GalriRa.Apps.Data
{
    public delegate IDurationOutingPropertyMetadata DurationOutingPropertyMetadataWithNameKeyFactory(string tag, string nameKey, Color defaultColor);

    public interface IOutingPropertyMetadata : IMetadataBase
    {
        string Name { get; }

        Func<string> NameFactory { get; set; }

        string GetDisplayFormatStringFor(object value);
    }

    public delegate IOutingPropertyMetadata OutingPropertyMetadataWithNameKeyFactory(string tag, string nameKey, QuantityTag quantityTag, string displayFormatString, Color defaultColor);
}
