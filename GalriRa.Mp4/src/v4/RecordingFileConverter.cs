/*
 * Turns a parsed v4 recording into an outing. The values box yields the outing, using the header
 * version, the software version and the file duration, and then each channel built from the
 * dictionary box is added to it. Missing boxes or a failed values conversion are logged as errors
 * and give null.
 */
using Qualefen;
using Qualefen.Extensions;
using Qualefen.Logging;
using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.v4.Boxes;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace GalriRa.Mp4.v4;

/// <inheritdoc />
public class RecordingFileConverter : IRecordingFileConverter
{
	private readonly IValuesBoxConverter m_valuesBoxConverter;

	private readonly IDictionaryBoxConverter m_dictionaryBoxConverter;

	/// <summary>
	/// Lazy, so a logger is only resolved once an error is actually logged.
	/// </summary>
	private readonly Lazy<ILogger> m_logger;

	/// <summary>
	/// Constructor.
	/// </summary>
	public RecordingFileConverter(
		IValuesBoxConverter valuesBoxConverter,
		IDictionaryBoxConverter dictionaryBoxConverter,
		Lazy<ILogger> logger)
	{
		m_valuesBoxConverter = valuesBoxConverter.ThrowIfNull(nameof(valuesBoxConverter));
		m_dictionaryBoxConverter = dictionaryBoxConverter.ThrowIfNull(nameof(dictionaryBoxConverter));
		m_logger = logger.ThrowIfNull(nameof(logger));
	}

	/// <inheritdoc />
	public IOuting? Convert(IGalriRaV4File file, out IReadOnlyDictionary<string, uint> channelTagsToIdentifierMap, CancellationToken cancellationToken = default)
	{
		file.ThrowIfNull(nameof(file));

		// Assigned first so the out map is an empty dictionary on every early return; the
		// dictionary converter replaces it only after the values box has converted.
		channelTagsToIdentifierMap = new Dictionary<string, uint>();

		if (file.GalriRaBox is null || 
		    file.GalriRaTrack is null)
		{
			m_logger.Value.Log(LogSeverity.Error, "The current file does not contain the TrackBox or SampleContainerBox.");
			return null;
		}

		var sampleContainerBox = file.GalriRaBox;

		if (sampleContainerBox.ValuesBox is null || 
		    sampleContainerBox.DictionaryBox is null)
		{
			m_logger.Value.Log(LogSeverity.Error, "The current file does not contain the ValuesBox or DictionaryBox.");
			return null;
		}

		var outingDataSet = m_valuesBoxConverter.Convert(sampleContainerBox.ValuesBox, sampleContainerBox.HeaderBox.Version, sampleContainerBox.ValuesBox.SoftwareVersion, file.Duration);

		if (outingDataSet is null)
		{
			m_logger.Value.Log(LogSeverity.Error, "Failed to convert the current file to an outing sub document.");
			return null;
		}

		// The map is set when this call returns, before any channel is enumerated.
		foreach (var channel in m_dictionaryBoxConverter.Convert(sampleContainerBox.DictionaryBox, out channelTagsToIdentifierMap, cancellationToken))
		{
			cancellationToken.ThrowIfCancellationRequested();

			// A channel that cannot be added is logged and dropped, and the conversion still
			// returns the outing.
			if (!outingDataSet.Channels.TryAdd(channel))
			{
				m_logger.Value.Log(LogSeverity.Error, $"Attempted to add duplicate channel '{channel.Tag}' for outing '{outingDataSet.Id}'.");
			}
		}

		return outingDataSet;
	}
}
