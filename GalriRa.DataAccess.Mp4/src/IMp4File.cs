/*
 * Represents an opened file: its stream, its top-level box metadata and, depending on how it was
 * opened, a path or a URI. The three factory delegates build one from a bare stream, a path plus
 * stream, or a URI plus stream. The file is disposable, so whoever obtains it must dispose of it
 * to release the stream.
 */
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using System;
using System.IO;

namespace GalriRa.DataAccess.Mp4
{
	public delegate IMp4File Mp4FileFactory(
		Stream mp4Stream,
		IReadOnlyBoxMetadataCollection rootBoxes);

	public delegate IMp4File Mp4FileFactoryWithPath(
		string filePath,
		Stream mp4Stream,
		IReadOnlyBoxMetadataCollection rootBoxes);

	public delegate IMp4File Mp4FileFactoryWithUri(
		Uri uri,
		Stream mp4Stream,
		IReadOnlyBoxMetadataCollection rootBoxes);

	public interface IMp4File : IDisposable
	{
		string FilePath { get; }
		Uri Uri { get; }
		Stream FileStream { get; }
		IReadOnlyBoxMetadataCollection RootBoxes { get; }
	}
}
