/*
 * Lazily decodes a buffer of back-to-back aperiodic samples, each an 8-byte tick count read as
 * long followed by a value of type T, and wraps each pair through the sample factory.
 */
using System;
using System.Collections.Generic;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.DataAccess.Data
{
    public class AperiodicChannelDataReader : ChannelDataReader, IAperiodicChannelDataReader
    {
        private readonly IAperiodicSampleFactory m_sampleFactory;
        
        public AperiodicChannelDataReader(IBitConverter bitConverter, IAperiodicSampleFactory sampleFactory) : base(bitConverter)
        {
            m_sampleFactory = sampleFactory ?? throw new ArgumentNullException(nameof(sampleFactory));
        }

        /// <summary>
        /// This is an iterator, so nothing runs, not even the null or empty check, until the result
        /// is first enumerated. The loop relies on the base Deserialize advancing offset through
        /// ref, and it stops once offset reaches the buffer length.
        /// </summary>
        public IEnumerable<IAperiodicSample<T>> Deserialize<T>(byte[] buffer) where T : struct
        {
            if ((buffer == null) || (buffer.Length == 0))
            {
                throw new ArgumentNullException(nameof(buffer));
            }

            var offset = 0;
            while (offset < buffer.Length)
            {
                var time = Deserialize<long>(buffer, ref offset);
                var value = Deserialize<T>(buffer, ref offset);
                yield return m_sampleFactory.Create(TimeSpan.FromTicks(time), value);
            }
        }
    }
}
