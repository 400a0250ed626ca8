/*
 * Estimates the byte size of exporting part of an outing's video by scaling the source file's size
 * by the share of the outing's duration that the requested range covers. It resolves the video
 * source through the passive video source service and reads the file's length through the file
 * abstraction. Any missing source, non-positive size or duration, or range longer than the outing
 * raises ExportException rather than returning a fallback.
 */
using GalriRa.Apex.Core.Exceptions;
using GalriRa.Apex.Core.Extensions;
using GalriRa.Apex.Core.Services;
using GalriRa.DataAccess.Documents;
using GalriRa.UI.Video;
using Qualefen.Data;
using Qualefen.IO;

namespace GalriRa.Apex.Core.Utilities;

public class ExportSizeCalculator : IExportSizeCalculator
{
	private IFiles m_files;
	
	private IPassiveVideoSourceService m_passiveVideoSourceService;

	public ExportSizeCalculator(IFiles files, IPassiveVideoSourceService passiveVideoSourceService)
	{
		m_files = files;

		m_passiveVideoSourceService = passiveVideoSourceService;
	}
	
	public long CalculateAproximateSize(IOuting outing, ITimeRange timeRange)
	{
		IVideoSource videoSource = m_passiveVideoSourceService.TryGetVideoSource(outing.Id) ?? throw new ExportException($"Unable to fetch the outing's video source. (outing id: {outing.Id})");

		if(!m_files.Exists(videoSource.Source))
		{
			throw new ExportException($"Unable to locate the outing's origin file. (filepath: {videoSource.Source})");
		}

		long originSize = m_files.GetLength(videoSource.Source);

		if(originSize <= 0)
		{
			throw new ExportException("The outing's origin file has an invalid size.");
		}

		double originDuration = outing.Duration.TotalSeconds;

		if(originDuration <= 0)
		{
			throw new ExportException("The outing has an invalid duration.");
		}

		double targetDuration = timeRange.Duration.TotalSeconds;

		if(targetDuration <= 0)
		{
			throw new ExportException("The export has an invalid duration.");
		}

		if(targetDuration > originDuration)
		{
			throw new ExportException("The export duration exceeds the outing duration.");
		}

		// A linear estimate that assumes bytes are spread evenly over time. A 30 s range of a 120
		// s outing whose file is 400,000,000 bytes gives 0.25 * 400,000,000 = 100,000,000. The
		// cast drops any fraction.
		return (long)((targetDuration / originDuration) * originSize);
	}
}
