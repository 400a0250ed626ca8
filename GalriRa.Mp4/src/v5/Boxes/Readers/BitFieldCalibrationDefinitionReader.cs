/*
 * Reads one bit-field calibration definition from the stream: a raw and a calibrated data type
 * come in, then a one-byte field count followed by that many bit fields. Each bit field is read
 * through the injected IBitFieldReader using the calibrated type. The fields are collected into a
 * list whose element type is chosen at runtime, and the factory receives that list along with both
 * data types.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Qualefen.IO;
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class BitFieldCalibrationDefinitionReader : IBitFieldCalibrationDefinitionReader
    {
        private readonly IBitFieldReader m_bitFieldReader;
        private readonly IBitFieldCalibrationDefinitionFactory m_bitFieldCalibrationDefinitionFactory;

        public BitFieldCalibrationDefinitionReader(IBitFieldReader bitFieldReader, IBitFieldCalibrationDefinitionFactory bitFieldCalibrationDefinitionFactory)
        {
            m_bitFieldReader = bitFieldReader ?? throw new ArgumentNullException(nameof(bitFieldReader));
            m_bitFieldCalibrationDefinitionFactory = bitFieldCalibrationDefinitionFactory ?? throw new ArgumentNullException(nameof(bitFieldCalibrationDefinitionFactory));
        }

        [ExcludeFromCodeCoverage]
        public IBitFieldCalibrationDefinition Read(NumericDataType rawDataType, NumericDataType calibratedDataType, IStreamReader streamReader)
        {
            if (streamReader == null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            // valueType matters only for its runtime type. Passing it through dynamic makes the
            // CreateList call bind T at runtime, so the list is typed to the calibrated numeric
            // type.
            dynamic valueType = calibratedDataType.Of(default(int));
            // The count is a single byte, so a definition holds 0 to 255 fields. With 0 the loop
            // is skipped and the factory gets an empty list.
            var bitFieldCount = streamReader.ReadByte();
            dynamic bitFields = CreateList(valueType, bitFieldCount);
            if (bitFieldCount > 0)
            {
                for (var i = 0; i < bitFieldCount; i++)
                {
                    bitFields.Add(m_bitFieldReader.Read(calibratedDataType, streamReader));
                }
            }

            // bitFields is dynamic, so the factory overload is also picked at runtime from the
            // list's concrete generic type.
            return m_bitFieldCalibrationDefinitionFactory.Create(rawDataType, calibratedDataType, bitFields);
        }

        /// <summary>
        /// The value argument is ignored and only fixes T. Capacity is the count byte, so the list
        /// never has to grow while it is filled.
        /// </summary>
        private static System.Collections.Generic.List<IBitField<T>> CreateList<T>(T value, int capacity) where T : struct, IEquatable<T>, IComparable<T>, IConvertible
        {
            return new System.Collections.Generic.List<IBitField<T>>(capacity);
        }
    }
}
