/*
 * Holds measurements keyed by tag strings, which the default string comparer compares ordinally
 * and case-sensitively. Add rejects a tag that is already present. Update changes only existing
 * tags and silently ignores unknown ones. Measurements is a live read-only view of the same
 * dictionary.
 */
using System.Collections.Generic;
using static Qualefen.Extensions.StringExtensions;

namespace Qualefen.Data
{
    public class VectorMeasurement : IMutableVectorMeasurement
    {
        private readonly Dictionary<string, IMeasurement> m_measurements = new Dictionary<string, IMeasurement>();

        public IReadOnlyDictionary<string, IMeasurement> Measurements => m_measurements;

        public IMeasurement this[string tag]
        {
            get
            {
                if (!m_measurements.TryGetValue(tag, out var measurement))
                {
                    throw new KeyNotFoundException($"{tag} was not found.");
                }
                return measurement;
            }
        }

        public void Add(string tag, IMeasurement measurement)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));

            // Dictionary.Add throws ArgumentException for a duplicate tag; the measurement itself
            // may be null.
            m_measurements.Add(tag, measurement);
        }

        public void Update(string tag, IMeasurement measurement)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));

            if (m_measurements.ContainsKey(tag))
            {
                m_measurements[tag] = measurement;
            }
        }
    }
}
