/*
 * Creates samples as AperiodicSample instances, so readers can get them through the
 * IAperiodicSampleFactory interface.
 */
using System;

namespace GalriRa.DataAccess.Data
{
    public class AperiodicSampleFactory : IAperiodicSampleFactory
    {
        public IAperiodicSample<T> Create<T>(TimeSpan timestamp, T value) where T : struct
        {
            return new AperiodicSample<T>(timestamp, value);
        }
    }
}
