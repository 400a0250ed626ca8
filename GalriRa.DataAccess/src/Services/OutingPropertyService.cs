/*
 * Derives an outing's local creation time from two string properties, a local time and a local
 * date, found by fixed tags. The two extraction overloads only locate the raw values, one by
 * scanning the internal document's property list and the other by typed lookup on IOuting. They
 * hand the values to the public string overload, which checks both with regexes, parses the six
 * numeric parts and builds a DateTime of unspecified kind. Apart from a null outing, every failure
 * is reported as (false, default(DateTime)) rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;

using GalriRa.DataAccess.Documents;

namespace GalriRa.DataAccess.Services
{
  /// <summary>
  /// A utility for determining properties of outings.
  /// </summary>
  public class OutingPropertyService : IOutingPropertyService
  {
    private const string s_localTimeTag = "com.qualefen.outingproperty.localtime";
    private const string s_localDateTag = "com.qualefen.outingproperty.localdate";
    /// <summary>
    /// Time parts are runs of digits of any length separated by '-' or ':', while the date accepts
    /// '-' only; range checks are left to the DateTime constructor.
    /// </summary>
    private static readonly Regex s_localTimeRegex = new Regex(@"^(?<hours>\d+)[\-:](?<minutes>\d+)[\-:](?<seconds>\d+)$", RegexOptions.Compiled);
    private static readonly Regex s_localDateRegex = new Regex(@"^(?<years>\d+)\-(?<months>\d+)\-(?<days>\d+)$", RegexOptions.Compiled);

    /// <inheritdoc />
    [Browsable(false)]
    public (bool succeeded, DateTime localCreatedTimestamp) TryExtractLocalCreatedTime(InternalDocuments.Outing outing)
    {
      if (outing == null)
      {
        throw new ArgumentNullException(nameof(outing));
      }

      return TryConvertToLocalCreatedTime(
        outing.OutingProperties
            .Select(p => (Tag: p.Tag, Value: p.Value)));
    }

    /// <inheritdoc />
    [Browsable(false)]
    public (bool succeeded, DateTime localCreatedTimestamp) TryExtractLocalCreatedTime(IOuting outing)
    {
      if (outing == null)
      {
        throw new ArgumentNullException(nameof(outing));
      }

      // A missing property leaves outingProperty null, and the resulting null value makes the
      // conversion report failure.
      IOutingProperty<string> localTime = outing.OutingProperties.TryGet<string>(s_localTimeTag).outingProperty;
      IOutingProperty<string> localDate = outing.OutingProperties.TryGet<string>(s_localDateTag).outingProperty;
      return TryConvertToLocalCreatedTime(localTime?.Value, localDate?.Value);
    }

    /// <inheritdoc />
    public (bool succeeded, DateTime localCreatedTime) TryConvertToLocalCreatedTime(string rawPdrLocalTime, string rawPdrLocalDate)
    {
      bool success = false;
      DateTime localCreatedTime = default(DateTime);

      // Null, empty or whitespace input in either argument fails without running the regexes.
      if (!string.IsNullOrWhiteSpace(rawPdrLocalTime) && !string.IsNullOrWhiteSpace(rawPdrLocalDate))
      {
        Match timeMatch = s_localTimeRegex.Match(rawPdrLocalTime);
        if (timeMatch.Success)
        {
          Match dateMatch = s_localDateRegex.Match(rawPdrLocalDate);
          if (dateMatch.Success)
          {
            int? years = Parse(dateMatch.Groups["years"].Value);
            int? months = Parse(dateMatch.Groups["months"].Value);
            int? days = Parse(dateMatch.Groups["days"].Value);
            int? hours = Parse(timeMatch.Groups["hours"].Value);
            int? minutes = Parse(timeMatch.Groups["minutes"].Value);
            int? seconds = Parse(timeMatch.Groups["seconds"].Value);

            // A part is null when its digit run does not fit in an int, such as a run of eleven
            // nines, and any null part fails the whole conversion.
            if (years.HasValue && months.HasValue && days.HasValue && hours.HasValue && minutes.HasValue && seconds.HasValue)
            {
              // Numbers that parse but do not form a valid moment, such as month 13 or minute 75,
              // make the constructor throw; that exception is swallowed and success stays false.
              try
              {
                localCreatedTime = new DateTime(years.Value, months.Value, days.Value, hours.Value, minutes.Value, seconds.Value, DateTimeKind.Unspecified);
                success = true;
              }
              catch (ArgumentOutOfRangeException)
              {
              }
            }
          }
        }
      }

      return (success, localCreatedTime);
    }

    /// <summary>
    /// Requires only non-null values here; empty or whitespace values are rejected later by the
    /// public overload.
    /// </summary>
    private (bool Success, DateTime LocalCreatedTime) TryConvertToLocalCreatedTime(IEnumerable<(string Tag, string Value)> propertyTagsAndValues)
    {
      var result = (Success: false, LocalCreatedTime: default(DateTime));

      string rawPdrLocalTime = null;
      string rawPdrLocalDate = null;
      foreach ((string propertyTag, string rawValue) in propertyTagsAndValues)
      {
        if (string.Equals(s_localTimeTag, propertyTag, StringComparison.Ordinal))
        {
          rawPdrLocalTime = rawValue;
        }
        else if (string.Equals(s_localDateTag, propertyTag, StringComparison.Ordinal))
        {
          rawPdrLocalDate = rawValue;
        }

        // Stops as soon as both tags have been seen; until then, a repeated tag overwrites its
        // earlier value.
        if (rawPdrLocalTime != null && rawPdrLocalDate != null)
        {
          break;
        }
      }

      if (rawPdrLocalTime != null && rawPdrLocalDate != null)
      {
        result = TryConvertToLocalCreatedTime(rawPdrLocalTime, rawPdrLocalDate);
      }

      return result;
    }

    /// <summary>
    /// Returns null instead of throwing when the text is not a valid int.
    /// </summary>
    private static int? Parse(string rawValue)
    {
      int? result = null;
      if (int.TryParse(rawValue, out int tmp))
      {
        result = tmp;
      }

      return result;
    }
  }
}
