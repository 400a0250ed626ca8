/*
 * Builds a Track from a found track box and its handler reference. The current overload also takes
 * the movie header, and the overload without it is marked obsolete.
 */
using Qualefen.IO;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using System;

namespace GalriRa.DataAccess.Mp4.Readers
{
	public interface ITrackBuilder
	{
		Track Build(
			(BoxMetadata trackBoxMetadata, HandlerReferenceBox handlerReferenceBox) trackFound,
			MovieHeaderBox movieHeaderBox,
			IStreamReader streamReader);

		[Obsolete("Use Build((BoxMetadata, HandlerReferenceBox), MovieHeaderBox, IStreamReader) instead.")]
		Track Build(
			(BoxMetadata trackBoxMetadata, HandlerReferenceBox handlerReferenceBox) trackFound,
			IStreamReader streamReader);
	}
}
