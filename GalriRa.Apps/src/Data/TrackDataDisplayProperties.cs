/*
 * Display metadata for a track measurement that adds nothing to MetadataBase. The tag, quantity,
 * optional format string, default colour, dictionary factory and logger all go straight to the
 * base constructor.
 */
using Qualefen.Collections.Generic.Factories;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Logging;
using System;
using System.Drawing;

namespace GalriRa.Apps.Data;

public class TrackDataDisplayProperties : MetadataBase, ITrackDataDisplayProperties
{
    #region Constructors

    public TrackDataDisplayProperties(
        string tag,
        QuantityTag quantityTag,
        string? displayFormatString,
        Color defaultColor,
        IDictionaryFactory dictionaryFactory,
        Lazy<ILogger> logger) : base(tag, quantityTag, displayFormatString, defaultColor, dictionaryFactory, logger)
    {
        // Empty.
    }

    #endregion
}

public interface ITrackDataDisplayProperties : IMetadataBase
{
}
