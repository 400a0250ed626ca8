using Qualefen.IO;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using System;

namespace GalriRa.DataAccess.Mp4.Readers
{
	public interface ITrackBuilder
	{
		Track Build(
			(BoxMetadata TrackBoxMetadata, HandlerReferenceBox HandlerReferenceBox) trackFound,
			MovieHeaderBox movieHeaderBox,
			IStreamReader streamReader);

		[Obsolete("Use Build((BoxMetadata, HandlerReferenceBox), MovieHeaderBox, IStreamReader) instead.")]
		Track Build(
			(BoxMetadata TrackBoxMetadata, HandlerReferenceBox HandlerReferenceBox) trackFound,
			IStreamReader streamReader);
	}
}
