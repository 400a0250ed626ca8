///-------------------------------------------------------------------------------------------------
// file:	Source\Qualefen.Data\MeasurementFactory.cs
//
// summary:	Measurement factory class
///-------------------------------------------------------------------------------------------------
using System;

namespace Qualefen.Data
{
    /// <summary>   A measurement factory. </summary>
    ///
    /// <seealso cref="T:IMeasurementFactory"/>

    public class MeasurementFactory : IMeasurementFactory
    {
        /// <summary>   Default constructor. </summary>
        public MeasurementFactory()
        {
        }

        /// <summary>   Creates a new IMeasurement&lt;TValue&gt; </summary>
        ///
        /// <param name="value">            The value. </param>
        /// <param name="inferenceType">    (Optional) Type of the inference. </param>
        ///
        /// <returns>   An IMeasurement&lt;TValue&gt; </returns>
        public IMeasurement<TValue> Create<TValue>(TValue? value, MeasurementInferenceType inferenceType = MeasurementInferenceType.None) where TValue : struct, IEquatable<TValue>
        {
            // A null value is passed through as it is, together with inferenceType, which defaults
            // to None.
            return new Measurement<TValue>(value, inferenceType);
        }
    }
}
