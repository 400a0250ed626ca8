/*
 * Converts outing records between their stored form, which keeps ids as strings, times as raw tick
 * counts and tags as plain strings, and the richer IOuting document built on the
 * DocumentBaseTranslator set up for DocumentType.Outing. On read, each nested part (properties,
 * event groups, channels, bit-field channels, video images, version infos, GPS points, overlay
 * groups) goes to its own injected translator. The results are passed, with the factories the
 * document needs, into the Documents.Outing constructor. On write, a new Outing is built from
 * scalar values and its collections are then filled from the document. Two static helpers map
 * between the OutingTrackType enum and type-tag strings; the read path uses one of them when a
 * stored record has no TypeTag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriRa.DataAccess.Converters;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Collections;
using GalriRa.DataAccess.InternalDocuments.Translators.Collections;
using GalriRa.Geo.Persistence.Translators;
using GalriRa.Persistence.Documents;
using GalriRa.Persistence.InternalDocuments.Translators;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
	/// <summary>
	/// Provides bi-directional translation between instances of
	/// <see cref="Outing" /> and <see cref="IOuting" />.
	/// </summary>
	/// <seealso cref="DocumentBaseTranslator&lt;GalriRa.DataAccess.InternalDocuments.Outing, GalriRa.DataAccess.Documents.IOuting&gt;" />
	/// <seealso cref="IDocumentTranslator&lt;GalriRa.DataAccess.InternalDocuments.Outing, GalriRa.DataAccess.Documents.IOuting&gt;" />
	public class OutingTranslator : DocumentBaseTranslator<Outing, IOuting>, IOutingTranslator
	{
		/// <summary>
		/// Not used for translation here; it is handed to each Documents.Outing built on read,
		/// together with the translated channels.
		/// </summary>
		private readonly IChannelsFactory m_channelsFactory;
		private readonly IBitFieldChannelsFactory m_bitFieldChannelsFactory;
		private readonly IVideoImagesFactory m_videoImagesFactory;
		/// <summary>
		/// Wrapped in Lazy so the converter is created only the first time a stored outing without
		/// a SourceTag is read.
		/// </summary>
		private readonly Lazy<ILegacyFileFormatVersionToOutingSourceConverter> m_legacyFileFormatVersionToOutingSourceConverter;

		/// <summary>
		/// Passed to every Documents.Outing created on read; the write path does not use it.
		/// </summary>
		private readonly INotifiableValueFactory m_notifiableValueFactory;
		private readonly IEventGroupsTranslator m_eventGroupsTranslator;
		private readonly IOutingPropertiesTranslator m_outingPropertiesTranslator;
		private readonly IVideoImageTranslator m_videoImageTranslator;
		private readonly IChannelTranslator m_channelTranslator;
		private readonly IVersionInfoTranslator m_versionInfoTranslator;
		private readonly IGpsPointTranslator m_gpsPointTranslator;
		private readonly IActiveOverlayGroupsTranslator m_activeOverlayGroupsTranslator;
		private readonly ThumbnailsFactory m_thumbnailsFactory;
		private readonly IBitFieldChannelTranslator m_bitFieldChannelTranslator;

		/// <summary>
		/// Initializes a new instance of the <see cref="OutingTranslator" /> class.
		/// </summary>
		/// <param name="attachmentTranslator">The attachment translator.</param>
		/// <param name="attachmentsCollectionFactory">The attachments collection factory.</param>
		/// <param name="notifiableValueFactory">The notifiable value factory.</param>
		/// <param name="eventGroupsTranslator">The event groups translator.</param>
		/// <param name="outingPropertiesTranslator">The outing properties translator.</param>
		/// <param name="videoImageTranslator">The video image translator.</param>
		/// <param name="channelTranslator">The channel translator.</param>
		/// <param name="versionInfoTranslator">The version information translator.</param>
		/// <param name="gpsPointTranslator">The GPS point translator.</param>
		/// <param name="thumbnailsFactory">The thumbnails factory.</param>
		/// <param name="channelsFactory">The channels factory.</param>
		/// <param name="bitFieldChannelsFactory">The bit field channels factory.</param>
		/// <param name="videoImagesFactory">The video images factory.</param>
		/// <param name="legacyFileFormatVersionToOutingSourceConverter">The legacy file format version to outing source converter.</param>
		/// <param name="activeOverlayGroupsTranslator">The active overlay groups translator.</param>
		/// <param name="bitFieldChannelTranslator">The bit field channel translator.</param>
		/// <exception cref="ArgumentNullException">
		/// attachmentTranslator
		/// or
		/// attachmentsCollectionFactory
		/// or
		/// notifiableValueFactory
		/// or
		/// eventGroupsTranslator
		/// or
		/// outingPropertiesTranslator
		/// or
		/// videoImageTranslator
		/// or
		/// channelTranslator
		/// or
		/// versionInfoTranslator
		/// or
		/// gpsPointTranslator
		/// or
		/// thumbnailsFactory
		/// or
		/// channelsFactory
		/// or
		/// bitFieldChannelsFactory
		/// or
		/// videoImagesFactory
		/// or
		/// legacyFileFormatVersionToOutingSourceConverter
		/// or
		/// activeOverlayGroupsTranslator
		/// or
		/// bitFieldChannelTranslator
		/// </exception>
		public OutingTranslator(
			IAttachmentTranslator attachmentTranslator, 
			IAttachmentsCollectionFactory attachmentsCollectionFactory,
			IChannelTranslator channelTranslator,
			IBitFieldChannelTranslator bitFieldChannelTranslator,
			IVersionInfoTranslator versionInfoTranslator,
			IGpsPointTranslator gpsPointTranslator,
			IActiveOverlayGroupsTranslator activeOverlayGroupsTranslator,
			ThumbnailsFactory thumbnailsFactory,

			INotifiableValueFactory notifiableValueFactory,
			IEventGroupsTranslator eventGroupsTranslator,
			IOutingPropertiesTranslator outingPropertiesTranslator,
			IVideoImageTranslator videoImageTranslator,
			IChannelsFactory channelsFactory,
			IBitFieldChannelsFactory bitFieldChannelsFactory,
			IVideoImagesFactory videoImagesFactory,
			Lazy<ILegacyFileFormatVersionToOutingSourceConverter> legacyFileFormatVersionToOutingSourceConverter)
			: base(DocumentType.Outing, attachmentTranslator, attachmentsCollectionFactory)
		{
			// Each dependency goes through ThrowIfNull before it is stored, so a missing one is
			// reported when the translator is constructed and not during a later translation.
			m_channelTranslator = channelTranslator.ThrowIfNull(nameof(channelTranslator));
			m_bitFieldChannelTranslator = bitFieldChannelTranslator.ThrowIfNull(nameof(bitFieldChannelTranslator));
			m_versionInfoTranslator = versionInfoTranslator.ThrowIfNull(nameof(versionInfoTranslator));
			m_gpsPointTranslator = gpsPointTranslator.ThrowIfNull(nameof(gpsPointTranslator));
			m_activeOverlayGroupsTranslator = activeOverlayGroupsTranslator.ThrowIfNull(nameof(activeOverlayGroupsTranslator));
			m_thumbnailsFactory = thumbnailsFactory.ThrowIfNull(nameof(thumbnailsFactory));
			m_notifiableValueFactory = notifiableValueFactory.ThrowIfNull(nameof(notifiableValueFactory));
			m_eventGroupsTranslator = eventGroupsTranslator.ThrowIfNull(nameof(eventGroupsTranslator));
			m_outingPropertiesTranslator = outingPropertiesTranslator.ThrowIfNull(nameof(outingPropertiesTranslator));
			m_videoImageTranslator = videoImageTranslator.ThrowIfNull(nameof(videoImageTranslator));
			m_channelsFactory = channelsFactory.ThrowIfNull(nameof(channelsFactory));
			m_bitFieldChannelsFactory = bitFieldChannelsFactory.ThrowIfNull(nameof(bitFieldChannelsFactory));
			m_videoImagesFactory = videoImagesFactory.ThrowIfNull(nameof(videoImagesFactory));
			m_legacyFileFormatVersionToOutingSourceConverter = legacyFileFormatVersionToOutingSourceConverter.ThrowIfNull(nameof(legacyFileFormatVersionToOutingSourceConverter));
		}

		/// <summary>
		/// Translates an instance of the <see cref="Outing" /> type to an
		/// <see cref="IOuting" /> instance.
		/// </summary>
		/// <param name="internalDocument">The <see cref="Outing" /> that is to be translated.</param>
		/// <param name="attachments">The attachments.</param>
		/// <exception cref="ArgumentNullException">
		/// internalDocument
		/// </exception>
		protected override IOuting TranslateFromInternalDocument(Outing internalDocument, IAttachmentsCollection attachments)
		{
			// Null input is rejected before any member access.
			internalDocument.ThrowIfNull(nameof(internalDocument));

			// Properties and event groups go straight to their translators with no null check
			// here, so how a missing value is handled depends on those translators.
			var outingProperties = m_outingPropertiesTranslator.TranslateFrom(internalDocument.OutingProperties);
			var eventGroups = m_eventGroupsTranslator.TranslateFrom(internalDocument.EventGroups);

			// A null VideoImages list becomes an empty sequence. Select is deferred, so each image
			// is translated only when the document enumerates the sequence, not in this method.
			var videoImages = internalDocument.VideoImages?
				.Select(i => m_videoImageTranslator.TranslateFrom(i)) ?? Enumerable.Empty<IVideoImage>();

			// A null TrackId gives a null Guid. Any non-null value must be a valid GUID string, so
			// an empty string makes Guid.Parse throw a FormatException rather than yielding null.
			var trackId = internalDocument.TrackId != null ? Guid.Parse(internalDocument.TrackId) : (Guid?)null;

			// Channels the channel translator returns as null are dropped, so the document never
			// receives null entries. Like the video images, this runs lazily when enumerated.
			var channels = internalDocument.Channels?
				.Select(c => m_channelTranslator.TranslateFrom(c))
				.Where(t => t != null) ?? Enumerable.Empty<IChannel>();

			// Bit-field channels follow the same rules: a null list becomes empty and null
			// translations are filtered out.
			var bitFieldChannels = internalDocument.BitFieldChannels?
				.Select(c => m_bitFieldChannelTranslator.TranslateFrom(c))
				.Where(t => t != null) ?? Enumerable.Empty<IBitFieldChannel>();

			// A stored SourceTag wins. Without one, the tag is derived from FileFormatInfo by the
			// legacy converter, which forces creation of the Lazy value; FileFormatInfo is passed
			// as is, even when it is null.
			var sourceTag = internalDocument.SourceTag != null ? new OutingSourceTag(internalDocument.SourceTag) :
				m_legacyFileFormatVersionToOutingSourceConverter.Value.ConvertToOutingSourceTag(internalDocument.FileFormatInfo);

			// Id and UserId must be valid GUID strings. Durations come from raw ticks, so a stored
			// Duration of 600000000 becomes 60 seconds. LocalCreatedTime is given Unspecified
			// kind. When TypeTag is null, the stored TrackType integer is cast to OutingTrackType
			// and mapped to a tag: Circuit gives the circuit tag, and any unmatched value gives
			// the none tag. Version infos and GPS points are translated only when present and are
			// otherwise passed as null.
			return new Documents.Outing(
				Guid.Parse(internalDocument.Id),
				ConvertFromUnixEpochTimestamp(internalDocument.ModifiedTime),
				Guid.Parse(internalDocument.UserId),
				internalDocument.IsLocal,
				internalDocument.IsCloud,
				internalDocument.Deleted,
				(DocumentType)internalDocument.DocumentType,
				internalDocument.Version,

				internalDocument.Name,
				internalDocument.Description,
				ConvertFromUtcTicks(internalDocument.CreatedTime),
				new DateTime(internalDocument.LocalCreatedTime, DateTimeKind.Unspecified),
				TimeSpan.FromTicks(internalDocument.Duration),
				TimeSpan.FromTicks(internalDocument.Epoch),
				TimeSpan.FromTicks(internalDocument.UtcDifference),
				internalDocument.TimeZoneName,
				sourceTag,
				(Documents.OutingFlags)internalDocument.Flags,
				internalDocument.TypeTag == null ? FromOutingTrackType((OutingTrackType)internalDocument.TrackType) : new OutingTypeTag(internalDocument.TypeTag),

				videoImages,
				m_videoImagesFactory,

				outingProperties,
				eventGroups,

				channels,
				m_channelsFactory,

				bitFieldChannels,
				m_bitFieldChannelsFactory,

				m_activeOverlayGroupsTranslator.TranslateFrom(internalDocument.ActiveOverlayGroups),

				internalDocument.IsFavourite,
				m_notifiableValueFactory,
				m_thumbnailsFactory,
				attachments,

				internalDocument.SourceInfo == null ? null : m_versionInfoTranslator.TranslateFrom(internalDocument.SourceInfo),
				internalDocument.ApplicationInfo == null ? null : m_versionInfoTranslator.TranslateFrom(internalDocument.ApplicationInfo),
				internalDocument.FileFormatInfo == null ? null : m_versionInfoTranslator.TranslateFrom(internalDocument.FileFormatInfo),
				
				internalDocument.MinimumPoint == null ? null : m_gpsPointTranslator.TranslateFrom(internalDocument.MinimumPoint),
				internalDocument.MaximumPoint == null ? null : m_gpsPointTranslator.TranslateFrom(internalDocument.MaximumPoint),
				internalDocument.CenterPoint == null ? null : m_gpsPointTranslator.TranslateFrom(internalDocument.CenterPoint),
				trackId);
		}

		/// <summary>
		/// Provides the function used to translate an instance of the the specified
		/// document to an instance of the <see cref="Outing" /> type.
		/// </summary>
		/// <param name="document">The document to be translated.</param>
		/// <exception cref="ArgumentNullException">
		/// document
		/// </exception>
		protected override Outing TranslateToInternalDocument(IOuting document)
		{
			// Null input is rejected before the new record is built.
			document.ThrowIfNull(nameof(document));

			// Times and spans are written as raw Ticks, the form the read path turns back into
			// DateTime and TimeSpan values. Name and Description use null-conditional access, so a
			// missing wrapper stores null. SourceTag, Flags and TypeTag are dereferenced directly,
			// so the document must supply them. Optional version infos and GPS points stay null
			// when absent.
			var outing = new Outing
			{
				Name = document.Name?.Value, 
				Description = document.Description?.Value, 
				CreatedTime = document.CreatedTime.Ticks, 
				LocalCreatedTime = document.LocalCreatedTime.Ticks, 
				Duration = document.Duration.Ticks, 
				Epoch = document.Epoch.Ticks, 
				UtcDifference = document.UtcDifference.Ticks, 
				TimeZoneName = document.TimezoneName,
				SourceTag = document.SourceTag.Value,
				Flags = (OutingFlags)document.Flags.Value, 
				TypeTag = document.TypeTag.Value, 
				ApplicationInfo = document.ApplicationInfo == null ? null : m_versionInfoTranslator.TranslateTo(document.ApplicationInfo), 
				SourceInfo = document.SourceInfo == null ? null : m_versionInfoTranslator.TranslateTo(document.SourceInfo), 
				FileFormatInfo = document.FileFormatInfo == null ? null : m_versionInfoTranslator.TranslateTo(document.FileFormatInfo), 
				MinimumPoint =  document.MinimumPoint == null ? null : m_gpsPointTranslator.TranslateTo(document.MinimumPoint), 
				MaximumPoint = document.MaximumPoint == null ? null : m_gpsPointTranslator.TranslateTo(document.MaximumPoint), 
				CenterPoint = document.CenterPoint == null ? null : m_gpsPointTranslator.TranslateTo(document.CenterPoint)
			};

			// A null TrackId stays null. Otherwise the Guid is turned into a string by
			// ConvertToString, which is the string the read path parses back with Guid.Parse.
			var trackId = document.TrackId;
			outing.TrackId = trackId != null ? ConvertToString(trackId.Value) : null;
			// A missing IsFavourite wrapper is stored as false, not as null.
			outing.IsFavourite = document.IsFavourite?.Value ?? false;
			// Overlay groups, properties and event groups are passed to their translators without
			// a null check here.
			outing.ActiveOverlayGroups = m_activeOverlayGroupsTranslator.TranslateTo(document.ActiveOverlayGroups);

			outing.OutingProperties = m_outingPropertiesTranslator.TranslateTo(document.OutingProperties);
			outing.EventGroups = m_eventGroupsTranslator.TranslateTo(document.EventGroups);
			
			// Channels are appended in the order of the document collection's Values. Unlike the
			// read path, null results from the translator are not filtered out before AddRange.
			var channels = document.Channels.Values.Select(c => m_channelTranslator.TranslateTo(c));
			outing.Channels.AddRange(channels);

			// Bit-field channels are translated and appended in the same way as the channels
			// above.
			var bitFieldChannels = document.BitFieldChannels.Values.Select(c => m_bitFieldChannelTranslator.TranslateTo(c));
			outing.BitFieldChannels.AddRange(bitFieldChannels);

			// Video images are appended last. The method then returns the filled record with every
			// collection in place.
			var videoImages = document.VideoImages.Values.Select(v => m_videoImageTranslator.TranslateTo(v));
			outing.VideoImages.AddRange(videoImages);
			return outing;
		}

		/// <summary>
		/// Converts from an instance of the <see cref="OutingTypeTag" /> value to the
		/// equivalent <see cref="OutingTrackType" />.
		/// </summary>
		internal static OutingTrackType ToOutingTrackType(OutingTypeTag typeTag)
		{
			// Matching is exact, because a string switch compares ordinally and is case-sensitive.
			// Any other value, including the none tag, maps to OutingTrackType.None.
			switch (typeTag.Value)
			{
				case "com.qualefen.outingtype.circuit":
					return OutingTrackType.Circuit;
				case "com.qualefen.outingtype.autocross":
					return OutingTrackType.Autocross;
				default:
					return OutingTrackType.None;
			}
		}

		/// <summary>
		/// The inverse of ToOutingTrackType. The returned strings convert implicitly to
		/// OutingTypeTag. None, and any enum value not listed, map to the none tag. Circuit
		/// therefore round-trips: it becomes the circuit tag and maps back to Circuit.
		/// </summary>
		internal static OutingTypeTag FromOutingTrackType(OutingTrackType outingTrackType)
		{
			switch (outingTrackType)
			{
				case OutingTrackType.Circuit:
					return "com.qualefen.outingtype.circuit";
				case OutingTrackType.Autocross:
					return "com.qualefen.outingtype.autocross";
				default:
					return "com.qualefen.outingtype.none";
			}
		}
	}
}
