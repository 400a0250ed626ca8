using System;
using System.Collections.Generic;

namespace Qualefen.Media {
	/// <summary>
	/// Represents meta data to associate with a recording.
	/// </summary>
	[Obsolete("Use GalriRa.Mp4.IRecordingMetadata instead.")]
	public interface IRecordingMetadata {
		/// <summary>
		/// Gets the outing ID.
		/// </summary>
		global::System.Guid OutingId {
			// OutingId ties a recording to its outing.
			get;
		}
		/// <summary>
		/// Gets the offset of the video recording to the start of the outing.
		/// </summary>
		long OffsetOfVideoToOutingStart {
			// This offset places the start of the video relative to the start of the outing.
			get;
		}
		/// <summary>
		/// Gets the value for <see cref="QuickTimeMetadataKey.Title"/>.
		/// </summary>
		string TitleValue {
			get;
		}
		/// <summary>
		/// Gets the value for <see cref="QuickTimeMetadataKey.Identifier"/>.
		/// </summary>
		string IdentifierValue {
			get;
		}
		/// <summary>
		/// Gets the metadata for Mp4 files.
		/// </summary>
		/// <returns>A dictionary of metadata.</returns>
		Dictionary<QuickTimeMetadataKey, string> GetMetadata();
	}
}
