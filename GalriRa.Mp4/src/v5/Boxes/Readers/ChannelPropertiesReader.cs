/*
 * Reads one channel-properties record from the stream: its id, name, rate id, and a calibration
 * definition whose decoding depends on the raw data type known for that id. The parts are combined
 * through the injected ChannelPropertiesFactory delegate.
 */
using System;
using System.Collections.Generic;
using GalriRa.DataAccess.Mp4;
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class ChannelPropertiesReader : IChannelPropertiesReader
    {
        private readonly ICalibrationDefinitionReader m_calibrationDefinitionReader;
        private readonly ChannelPropertiesFactory m_channelPropertiesFactory;

        public ChannelPropertiesReader(
            ICalibrationDefinitionReader calibrationDefinitionReader,
            ChannelPropertiesFactory channelPropertiesFactory)
        {
            m_calibrationDefinitionReader = calibrationDefinitionReader ?? throw new ArgumentNullException(nameof(calibrationDefinitionReader));
            m_channelPropertiesFactory = channelPropertiesFactory ?? throw new ArgumentNullException(nameof(channelPropertiesFactory));
        }

        public IChannelProperties Read(IReadOnlyDictionary<ushort, NumericDataType> rawDataTypes, IStreamReader streamReader)
        {
            if (rawDataTypes is null)
            {
                throw new ArgumentNullException(nameof(rawDataTypes));
            }

            if (streamReader is null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            // Record layout in order: unsigned 16-bit channel id, null-terminated UTF-8 name,
            // unsigned 16-bit rate id, then the calibration definition.
            var id = streamReader.ReadUnsignedShort();
            var name = streamReader.ReadNullTerminatedUtf8String();
            var rateId = streamReader.ReadUnsignedShort();

            // The raw type has to be known before the calibration bytes can be read. An id that no
            // rate table listed throws here, after the name and rate id have been consumed.
            if (!rawDataTypes.TryGetValue(id, out var rawDataType))
            {
                throw new Mp4ReadException($"RawDataType not known for channel of id {id}.");
            }

            var calibrationDefinition = m_calibrationDefinitionReader.Read(rawDataType, streamReader);

            return m_channelPropertiesFactory(id, name, rateId, calibrationDefinition);
        }
    }
}
