/*
 * Locates the data track of a v4 recording and its required boxes using MP4 metadata only. It
 * looks up moov among the root boxes, walks its trak children from last to first, and takes the
 * first track, counted from the end, that contains a marl box at any depth. That marl box must
 * have mrlh, mrlv and mrld as direct children, and the result is true only when all five outputs
 * are set.
 */
using GalriRa.DataAccess.Mp4;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using System;
using System.Threading;

namespace GalriRa.Mp4.v4;

/// <inheritdoc />
public class RecordingFileValidator : IRecordingFileValidator
{
	/// <inheritdoc />
	public bool Validate(
		IMp4File mp4File, 
		out BoxMetadata? dataTrackMetadata, 
		out BoxMetadata? sampleContainerBoxMetadata, 
		out BoxMetadata? headerBoxMetadata,
		out BoxMetadata? valuesBoxMetadata, 
		out BoxMetadata? dictionaryBoxMetadata, 
		CancellationToken cancellationToken = default)
	{
		if (mp4File is null)
		{
			throw new ArgumentNullException(nameof(mp4File));
		}

		// When a match is incomplete, the outputs stay null or are only partly set, so callers
		// must go by the return value.
		dataTrackMetadata = sampleContainerBoxMetadata = headerBoxMetadata = valuesBoxMetadata = dictionaryBoxMetadata = null;

		if (mp4File.RootBoxes is { } rootBoxes &&
	        rootBoxes.GetFirstOrDefault("moov") is { } movieBoxMetadata)
        {
	        if (movieBoxMetadata.Children is { } movieBoxMetadataChildren &&
	            movieBoxMetadataChildren.TryGet("trak") is (true, var trackBoxMetadatas))
	        {
		        for (var trackIndex = trackBoxMetadatas.Count - 1; trackIndex >= 0; trackIndex--)
		        {
			        cancellationToken.ThrowIfCancellationRequested();

			        var trackBoxMetadata = trackBoxMetadatas[trackIndex];

			        if (trackBoxMetadata.Children?.GetRecursiveFirstOrDefault("marl") is { } sampleContainerBox)
			        {
				        if (sampleContainerBox.Children is { } sampleContainerBoxChildren &&
				            (headerBoxMetadata = sampleContainerBoxChildren.GetFirstOrDefault("mrlh")) is not null &&
				            (valuesBoxMetadata = sampleContainerBoxChildren.GetFirstOrDefault("mrlv")) is not null &&
				            (dictionaryBoxMetadata = sampleContainerBoxChildren.GetFirstOrDefault("mrld")) is not null)
				        {
					        sampleContainerBoxMetadata = sampleContainerBox;
					        dataTrackMetadata = trackBoxMetadata;
				        }

				        // The search stops at the first marl found even if its children are
				        // incomplete. Example: with three tracks where the marl in track 2 lacks
				        // mrld, the result is false even if track 0 is complete.
				        break;
			        }
		        }
	        }
        }

        return dataTrackMetadata is not null &&
               sampleContainerBoxMetadata is not null &&
               headerBoxMetadata is not null &&
               valuesBoxMetadata is not null &&
               dictionaryBoxMetadata is not null;
	}
}
