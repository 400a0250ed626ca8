/*
 * Reads a tagged measurement's boxed value as a value type. The nullable overload returns null
 * when the Measurements collection, the tag or a matching boxed type is absent; the bool overload
 * wraps it.
 */
using System;
using System.Runtime.CompilerServices;
using Qualefen.Data;

namespace Qualefen.Extensions
{
    public static class VectorMeasurementExtensions
    {
        public static T? TryGetUnboxedValue<T>(this IVectorMeasurement vectorMeasurement, string tag) where T : struct, IEquatable<T>
        {
            if (vectorMeasurement == null)
                throw new ArgumentNullException(nameof(vectorMeasurement));

            T? retVal = null;

            IMeasurement measurement = null;
            // A null Measurements collection short-circuits to false through ?. and ??, so the
            // result stays null.
            if (vectorMeasurement.Measurements?.TryGetValue(tag, out measurement) ?? false)
            {
                object item = measurement.BoxedValue;
                // The boxed value must be exactly T, and no numeric conversion is tried, so a
                // boxed int read as long gives null.
                if (item is T)
                {
                    var unboxedValue = (T)item;
                    retVal = unboxedValue;
                }
            }
            return retVal;
        }

        public static bool TryGetUnboxedValue<T>(this IVectorMeasurement vectorMeasurement, string tag,
            out T value) where T : struct, IEquatable<T>
        {
            if (vectorMeasurement == null)
                throw new ArgumentNullException(nameof(vectorMeasurement));

            T? retVal = vectorMeasurement.TryGetUnboxedValue<T>(tag);

            if (retVal.HasValue)
                value = retVal.Value;
            else
                value = default;

            return retVal.HasValue;
        }
    }
}
