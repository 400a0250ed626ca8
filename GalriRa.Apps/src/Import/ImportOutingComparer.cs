/*
 * Decides whether an imported outing matches one already present, as an
 * IEqualityComparer<IOuting>. The first argument's source tag picks the rule: one family compares
 * duration, epoch and creation time, another compares Id alone, and any other tag never matches.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.v4.Channels.GpsAnomaly;
using GalriRa.Tags;
using Qualefen.Extensions;
using System;

namespace GalriRa.Apps.Import
{
	public class ImportOutingComparer : IImportOutingComparer
    {
		private static readonly Version s_gpsAnomaliesFixedVersion = new Version(3, 3);

		private readonly Lazy<IGpsLeapSecondOffsetCalculator> m_calculator;

		public ImportOutingComparer(Lazy<IGpsLeapSecondOffsetCalculator> calculator)
		{
			m_calculator = calculator.ThrowIfNull(nameof(calculator));
		}

		public bool Equals(IOuting x, IOuting y)
		{
			// Null on either side gives false.
			if (x == null || y == null)
				return false;

			if (x.SourceTag == OutingSourceTags.Pdr1 || x.SourceTag == OutingSourceTags.Pdr2)
			{
				// It's a pdr1 or a pdr2, so we can't guarantee that the other outing has the correct GPS anomaly computation so we calculate it
				bool useCreationTimeComparison = Version.TryParse(y.FileFormatInfo?.Version, out var version) &&
					version < s_gpsAnomaliesFixedVersion;
				bool creationTimeIsEqual = false;
				if (useCreationTimeComparison)
				{
					// The calculator is resolved only on this path; with an offset of 5 seconds,
					// creation times 4 seconds apart still match.
					var offset = m_calculator.Value.CalculateOffset(y);
					creationTimeIsEqual = (x.CreatedTime - y.CreatedTime).Duration() <= offset;
				}
				else
				{
					// Guaranteed to be within single second comparison
					creationTimeIsEqual = x.CreatedTime == y.CreatedTime;
				}

				return x.Duration == y.Duration &&
					creationTimeIsEqual &&
					x.Epoch == y.Epoch;
			}
			else if (x.SourceTag == OutingSourceTags.Pdr2_5 ||
				x.SourceTag == OutingSourceTags.Dxr)
			{
				return x.Id == y.Id;		// NOSONAR
			}
			else
			{
				return false;
			}
		}

		public int GetHashCode(IOuting obj)
			=> obj == null
			? 0
			: obj.Duration.GetHashCode() ^
			obj.Epoch.GetHashCode() ^
			obj.SourceTag.GetHashCode();
	}

	public interface IImportOutingComparer : System.Collections.Generic.IEqualityComparer<IOuting>
	{
	}
}
