/*
 * Maps each known outing property tag to the writer that encodes its value, so callers can find
 * how to serialize a property from its tag alone. The constructor builds the table once from the
 * injected writers, and nothing changes it afterwards. Many tags share one writer instance. An
 * unknown tag logs a warning and returns false instead of throwing, while a null tag throws.
 */
namespace GalriRa.Mp4.v5.Boxes.Writers
{
	using Qualefen;
	using Qualefen.Attributes;
	using Qualefen.Extensions;
	using Qualefen.Logging;
	using System;
	using System.Collections.Generic;

	public class BoxOutingPropertyWriterRepository : IBoxOutingPropertyWriterRepository
	{
		/// <summary>
		/// Uses the default string comparer, which is ordinal and case-sensitive, so a tag that
		/// differs only in letter case is not found.
		/// </summary>
		private readonly Dictionary<string, IBoxOutingPropertyWriter> m_outingPropertyWriters;

		/// <summary>
		/// The logger is the only dependency kept as a field apart from the table; the lookup
		/// writes its warnings here.
		/// </summary>
		private readonly ILogger m_logger;

		public BoxOutingPropertyWriterRepository(
			IBoxOutingPropertyStringWriter stringWriter,
			IBoxOutingPropertyDateTimeOffsetWriter dateTimeWriter,
			IBoxOutingPropertyEpochTickWriter ulongWriter,
			IBoxOutingPropertyGuidWriter guidWriter,
			IBoxOutingPropertySiValueWriter siValueWriter,
			IBoxOutingPropertyTicksWriter ticksWriter,
			IBoxOutingPropertyVersionWriter versionWriter,
			ILogger logger)
		{
			// The results of these checks are discarded. They only stop construction early when a
			// dependency is missing, and only the logger's returned reference is stored.
			stringWriter.ThrowIfNull(nameof(stringWriter));
			dateTimeWriter.ThrowIfNull(nameof(dateTimeWriter));
			ulongWriter.ThrowIfNull(nameof(ulongWriter));
			guidWriter.ThrowIfNull(nameof(guidWriter));
			siValueWriter.ThrowIfNull(nameof(siValueWriter));
			ticksWriter.ThrowIfNull(nameof(ticksWriter));
			versionWriter.ThrowIfNull(nameof(versionWriter));
			m_logger = logger.ThrowIfNull(nameof(logger));

			// SI values cover positions, statistics, tyre pressures and timer speeds. Strings
			// cover source, outing, vehicle and powertrain descriptors. Versions cover app and
			// telemetry versions, GUIDs cover identifiers, and one tag maps to the date-time
			// writer. The indexer form of the initializer assigns rather than adds, so a repeated
			// key would not throw; the later entry would silently replace the earlier one.
			m_outingPropertyWriters = new Dictionary<string, IBoxOutingPropertyWriter>
			{
				["com.qualefen.outingproperty.location.center.latitude"] = siValueWriter,
				["com.qualefen.outingproperty.location.center.longitude"] = siValueWriter,
				["com.qualefen.outingproperty.location.minimum.latitude"] = siValueWriter,
				["com.qualefen.outingproperty.location.minimum.longitude"] = siValueWriter,
				["com.qualefen.outingproperty.location.maximum.latitude"] = siValueWriter,
				["com.qualefen.outingproperty.location.maximum.longitude"] = siValueWriter,
				["com.qualefen.outingproperty.stat.fastestlaptime"] = siValueWriter,
				["com.qualefen.outingproperty.location.starting.latitude"] = siValueWriter,
				["com.qualefen.outingproperty.location.starting.longitude"] = siValueWriter,
				["com.qualefen.outingproperty.stat.duration"] = siValueWriter,
				["com.qualefen.outingproperty.stat.totaldistance"] = siValueWriter,
				["com.qualefen.outingproperty.stat.meanairtemperature"] = siValueWriter,
				["com.qualefen.outingproperty.stat.maximumspeed"] = siValueWriter,
				["com.qualefen.outingproperty.stat.maximumabsolutelateralacceleration"] = siValueWriter,
				["com.qualefen.outingproperty.stat.tyre.front.left.pressure.maximum"] = siValueWriter,
				["com.qualefen.outingproperty.stat.tyre.front.left.pressure.starting"] = siValueWriter,
				["com.qualefen.outingproperty.stat.tyre.front.right.pressure.maximum"] = siValueWriter,
				["com.qualefen.outingproperty.stat.tyre.front.right.pressure.starting"] = siValueWriter,
				["com.qualefen.outingproperty.stat.tyre.rear.left.pressure.maximum"] = siValueWriter,
				["com.qualefen.outingproperty.stat.tyre.rear.left.pressure.starting"] = siValueWriter,
				["com.qualefen.outingproperty.stat.tyre.rear.right.pressure.maximum"] = siValueWriter,
				["com.qualefen.outingproperty.stat.tyre.rear.right.pressure.starting"] = siValueWriter,
				["com.qualefen.outingproperty.overlay.custom.timer.speed.endsat"] = siValueWriter,
				["com.qualefen.outingproperty.overlay.custom.timer.speed.startsat"] = siValueWriter,

				["com.qualefen.outingproperty.source.tag"] = stringWriter,
				["com.qualefen.outingproperty.source.app.tag"] = stringWriter,
				["com.qualefen.outingproperty.outing.type.tag"] = stringWriter,
				["com.qualefen.outingproperty.outing.trigger.tag"] = stringWriter,
				["com.qualefen.outingproperty.stopreason"] = stringWriter,

				["com.qualefen.outingproperty.vehicle.enginetype"] = stringWriter,
				["com.qualefen.outingproperty.vehicle.name"] = stringWriter,
				["com.qualefen.outingproperty.vehicle.make"] = stringWriter,
				["com.qualefen.outingproperty.vehicle.model"] = stringWriter,
				["com.qualefen.outingproperty.vehicle.modelyear"] = stringWriter,
				["com.qualefen.outingproperty.vehicle.vin"] = stringWriter,

				["com.qualefen.outingproperty.powertrain.type"] = stringWriter,

				["com.qualefen.outingproperty.source.app.version"] = versionWriter,
				["com.qualefen.outingproperty.source.mmp.version"] = versionWriter,
				["com.qualefen.outingproperty.source.vip.version"] = versionWriter,
				["com.qualefen.outingproperty.telemetry.schemaversion"] = versionWriter,
				["com.qualefen.outingproperty.telemetry.version"] = versionWriter,

				["com.qualefen.outingproperty.outing.id"] = guidWriter,
				["com.qualefen.outingproperty.telemetry.id"] = guidWriter,
				["com.qualefen.outingproperty.track.id"] = guidWriter,
				["com.qualefen.outingproperty.user.id"] = guidWriter,

				["com.qualefen.outingproperty.timestamp"] = dateTimeWriter,
			};
		}

		/// <inheritdoc />
		public bool TryGetOutingPropertyWriter([ValidatedNotNullAttribute]string propertyTag, out IBoxOutingPropertyWriter outingPropertyWriter)
		{
			// Rejects null here, because Dictionary.TryGetValue would otherwise throw with its own
			// parameter name instead of propertyTag.
			if (propertyTag == null)
			{
				throw new ArgumentNullException(nameof(propertyTag));
			}

			// On a hit, the out parameter already holds the writer. On a miss, TryGetValue sets it
			// to null, and that null is what the caller receives along with false.
			if (m_outingPropertyWriters.TryGetValue(propertyTag, out outingPropertyWriter))
			{
				return true;
			}
			// An unmapped tag becomes a warning and a false result, so the caller can skip that
			// property instead of failing the whole write.
			m_logger.Log(LogSeverity.Warning, $"Unable to find an IOutingPropertyWriter or MP4PropertyType for {propertyTag}");
			return false;
		}
	}
}
