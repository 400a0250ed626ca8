/*
 * Collection of measurements keyed by string tag, readable as a dictionary or through an indexer.
 */
using System.Collections.Generic;

namespace Qualefen.Data
{
    public interface IVectorMeasurement
    {
        IReadOnlyDictionary<string, IMeasurement> Measurements { get; }

        IMeasurement this[string tag] { get; }

        void Add(string tag, IMeasurement measurement);
    }
}
