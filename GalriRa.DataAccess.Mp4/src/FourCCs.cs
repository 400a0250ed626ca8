/*
 * Constants for the four-character box codes and handler type codes used across the library.
 * Fields marked with FourCCDescriptor and HasPotentialChildren are the codes that may hold child
 * boxes. Several constants share a value, so a lookup by string alone cannot tell those names
 * apart.
 */
namespace GalriRa.DataAccess.Mp4
{
	public static class FourCCs
	{
		public const string FileType = "ftyp";

		public const string ProgressiveDownload = "pdin";

		[FourCCDescriptor(HasPotentialChildren = true)]
		public const string Movie = "moov";

		public const string MovieHeader = "mvhd";

		[FourCCDescriptor(HasPotentialChildren = true)]
		public const string Track = "trak";

		public const string TrackHeader = "tkhd";

		[FourCCDescriptor(HasPotentialChildren = true)]
		public const string Edit = "edts";

		public const string EditList = "elst";

		[FourCCDescriptor(HasPotentialChildren = true)]
		public const string Media = "mdia";

		public const string MediaHeader = "mdhd";

		public const string HandlerReference = "hdlr";

		[FourCCDescriptor(HasPotentialChildren = true)]
		public const string MediaInformation = "minf";

		[FourCCDescriptor(HasPotentialChildren = true)]
		public const string DataInformation = "dinf";

		public const string DataReference = "dref";

		[FourCCDescriptor(HasPotentialChildren = true)]
		public const string SampleTable = "stbl";

		/// <summary>
		/// 'stsd' has no descriptor, because its entries follow a count field. BoxMetadataReader
		/// routes it to SampleEntryMetadataReader instead of the plain collection reader.
		/// </summary>
		public const string SampleDescription = "stsd";

		public const string BitRate = "btrt";

		public const string PixelAspectRatio = "pasp";

		public const string CleanAperture = "clap";

		public const string TimeToSample = "stts";

		public const string SampleToChunk = "stsc";

		public const string SampleSize = "stsz";

		public const string ChunkOffset = "stco";

		/// <summary>
		/// 'co64' is the 64-bit form of the 'stco' chunk offset box.
		/// </summary>
		public const string LargeChunkOffset = "co64";

		public const string MediaData = "mdat";

		public const string Free = "free";

		[FourCCDescriptor(HasPotentialChildren = true)]
		public const string UserData = "udta";

		/// <summary>
		/// Children of 'meta' start either right after the header or after 4 version-and-flags
		/// bytes. MetadataBoxSkipper decides which.
		/// </summary>
		[FourCCDescriptor(HasPotentialChildren = true)]
		public const string Metadata = "meta";

		public const string MetadataItemKeys = "keys";

		[FourCCDescriptor(HasPotentialChildren = true)]
		public const string MetadataItemList = "ilst";

		public const string MetadataItemValue = "data";

		/// <summary>
		/// This constant and the following ones are handler type codes, such as those passed to
		/// ITrackReader.TryExtract, rather than box codes.
		/// </summary>
		public const string Audio = "soun";

		public const string Hint = "hint";

		public const string TextMetadata = "mett";

		public const string XmlMetadata = "metx";

		public const string Visual = "vide";

		/// <summary>
		/// An alias of Visual, so both names hold the same code.
		/// </summary>
		public const string Video = Visual;

		/// <summary>
		/// Has the same value as Metadata but carries no descriptor, so it adds nothing to the set
		/// of container codes.
		/// </summary>
		public const string TimedMetadata = "meta";

		public const string V4 = "ctbx";

		[FourCCDescriptor(HasPotentialChildren = true)]
		public const string QuickTimeMetadata = "mdta";

		/// <summary>
		/// The trailing space is part of the code and keeps it four characters long.
		/// </summary>
		public const string DataEntryUrl = "url ";
	}
}
