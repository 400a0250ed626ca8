/*
 * Metadata for a time-valued outing property whose format string depends on how large each
 * TimeSpan value is: days, hours and minutes; hours, minutes and seconds; or minutes, seconds and
 * hundredths. Values that are not a TimeSpan keep the base format, which this constructor fixes at
 * "0.00" with the time quantity.
 */
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Collections.Generic.Factories;
using Qualefen.Data;
using Qualefen.Logging;
using System;
using System.Drawing;

namespace GalriRa.Apps.Data;

public class DurationOutingPropertyMetadata : OutingPropertyMetadata, IDurationOutingPropertyMetadata
{
    #region Constructors

    public DurationOutingPropertyMetadata(
        string tag,
        string nameKey,
        Color defaultColor,
        IDictionaryFactory dictionaryFactory,
        Lazy<ILogger> logger) : base(tag, nameKey, QuantityTags.Time, "0.00", defaultColor, dictionaryFactory, logger)
    {
        // Empty.
    }

    #endregion

    #region Instance methods

    public override string GetDisplayFormatStringFor(object value)
    {
        var displayFormatString = DisplayFormatString;

        // Only Days and Hours are tested, so a negative span falls through to the minutes format.
        // For example, 1.02:00:00 gives "1d 02h 00m", 01:05:07 gives "01h 05m 07s" and 00:01:30
        // gives "01:30.00".
        if (value is TimeSpan timeSpan)
        {
            if (timeSpan.Days > 0)
            {
                displayFormatString = s_daysFormatString;
            }
            else if (timeSpan.Hours > 0)
            {
                displayFormatString = s_hoursFormatString;
            }
            else
            {
                displayFormatString = s_defaultFormatString;
            }
        }

        return displayFormatString;
    }

    #endregion

    #region Private data

    private const string s_daysFormatString = @"d'd 'hh'h 'mm'm'";
    private const string s_hoursFormatString = @"hh'h 'mm'm 'ss's'";
    private const string s_defaultFormatString = @"mm\:ss\.ff";

    #endregion
}

public interface IDurationOutingPropertyMetadata : IOutingPropertyMetadata
{
}
