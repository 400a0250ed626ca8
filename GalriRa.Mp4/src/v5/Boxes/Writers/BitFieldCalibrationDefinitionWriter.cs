/*
 * Serialises a bit field calibration definition as one byte holding the number of bit fields,
 * followed by each bit field in enumeration order. Each bit field is written by the injected bit
 * field writer.
 */
using GalriRa.Mp4.v5.Telemetry;

using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    public class BitFieldCalibrationDefinitionWriter : IBitFieldCalibrationDefinitionWriter
    {
        private readonly IBitFieldWriter m_bitFieldWriter;

        public BitFieldCalibrationDefinitionWriter(IBitFieldWriter bitFieldWriter)
        {
            m_bitFieldWriter = bitFieldWriter ?? throw new ArgumentNullException(nameof(bitFieldWriter));
        }

        public void Write(IBitFieldCalibrationDefinition bitFieldCalibrationDefinition, IStreamWriter streamWriter)
        {
            if(bitFieldCalibrationDefinition is null)
            {
                throw new ArgumentNullException(nameof(bitFieldCalibrationDefinition));
            }

            if(streamWriter is null)
            {
                throw new ArgumentNullException(nameof(streamWriter));
            }

            // The count comes before the fields so that the number of bit fields is known before
            // they start, and it takes up a single byte.
            streamWriter.WriteByte((byte) bitFieldCalibrationDefinition.BitFields.Count);

            foreach(var bitField in bitFieldCalibrationDefinition.BitFields)
            {
                m_bitFieldWriter.Write(bitField, streamWriter);
            }
        }
    }
}
