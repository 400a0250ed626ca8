/*
 * Writes metadata key-value pairs into a file, either by path together with its parsed root boxes
 * or through an opened file. The overload that takes an opened file is obsolete.
 */
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using System;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Mp4.Writers
{
	public interface IQuickTimeMetadataWriter
	{
        void WriteMetadata(
           IReadOnlyDictionary<string, string> metadata,
           string filePath,
           IReadOnlyBoxMetadataCollection rootBoxes);

        [Obsolete("Use WriteMetadata(..., string, IReadOnlyBoxMetadataCollection) instead.")]
        void WriteMetadata(
           IReadOnlyDictionary<string, string> metadata,
           IMp4File mp4File);
	}
}
