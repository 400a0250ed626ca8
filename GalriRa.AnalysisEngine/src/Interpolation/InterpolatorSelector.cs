/*
 * Maps an interpolation mode and a data type to an interpolator instance. The per-type linear
 * interpolators and the sample-and-hold interpolator arrive wrapped in Lazy, so each one is built
 * only when Select first needs it, and later calls reuse that instance. A modulo request with both
 * bounds set is served from a cache keyed by the bound pair; on a miss, the modulo factory fills
 * the cache. Select checks the mode and the bounds, and passes plain linear requests to
 * SelectLinearInterpolator, which switches on the data type.
 */
using System;
using Autofac.Features.AttributeFilters;
using Qualefen.Caching;
using Qualefen.Data;
using Qualefen.Exceptions;
using Qualefen.Extensions;
using JetBrains.Annotations;

namespace GalriRa.AnalysisEngine.Interpolation
{
    public class InterpolatorSelector : IInterpolatorSelector
    {
        /// <summary>
        /// Each Lazy field below holds the interpolator injected for the matching DataType key;
        /// reading Value creates it on first use and returns the same instance afterwards.
        /// </summary>
        [NotNull]
        private readonly Lazy<IInterpolator> m_doubleInterpolator;

        [NotNull]
        private readonly Lazy<IInterpolator> m_floatInterpolator;

        [NotNull]
        private readonly Lazy<IInterpolator> m_signedByteInterpolator;

        [NotNull]
        private readonly Lazy<IInterpolator> m_signedIntegerInterpolator;

        [NotNull]
        private readonly Lazy<IInterpolator> m_signedLongInterpolator;

        [NotNull]
        private readonly Lazy<IInterpolator> m_signedShortInterpolator;

        [NotNull]
        private readonly Lazy<IInterpolator> m_unsignedByteInterpolator;

        [NotNull]
        private readonly Lazy<IInterpolator> m_unsignedIntegerInterpolator;

        [NotNull]
        private readonly Lazy<IInterpolator> m_unsignedLongInterpolator;

        [NotNull]
        private readonly Lazy<IInterpolator> m_unsignedShortInterpolator;

        [NotNull]
        private readonly Lazy<ISampleAndHoldInterpolator> m_sampleAndHoldInterpolator;

        /// <summary>
        /// Runs on a cache miss with the unboxed minimum and maximum bounds to build a new modulo
        /// interpolator.
        /// </summary>
        [NotNull]
        private readonly ModuloInterpolatorFactory m_moduloInterpolatorFactory;

        /// <summary>
        /// Keyed by the (minimum, maximum) pair, so requests with equal bounds share one modulo
        /// interpolator.
        /// </summary>
        [NotNull]
        private readonly IConcurrentCache<(double minimumValue, double maximumValue), IModuloInterpolator> m_moduloInterpolatorCache;

        /// <summary>
        /// Each KeyFilter attribute makes Autofac inject the IInterpolator registered under that
        /// DataType key. Each argument goes through ThrowIfNull, so a null argument throws here
        /// rather than later inside Select.
        /// </summary>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public InterpolatorSelector(
            [NotNull] [KeyFilter(DataType.Double)] Lazy<IInterpolator> doubleInterpolator,
            [NotNull] [KeyFilter(DataType.Single)] Lazy<IInterpolator> floatInterpolator,
            [NotNull] [KeyFilter(DataType.SignedByte)] Lazy<IInterpolator> signedByteInterpolator,
            [NotNull] [KeyFilter(DataType.SignedInteger)] Lazy<IInterpolator> signedIntegerInterpolator,
            [NotNull] [KeyFilter(DataType.SignedLong)] Lazy<IInterpolator> signedLongInterpolator,
            [NotNull] [KeyFilter(DataType.SignedShort)] Lazy<IInterpolator> signedShortInterpolator,
            [NotNull] [KeyFilter(DataType.UnsignedByte)] Lazy<IInterpolator> unsignedByteInterpolator,
            [NotNull] [KeyFilter(DataType.UnsignedInteger)] Lazy<IInterpolator> unsignedIntegerInterpolator,
            [NotNull] [KeyFilter(DataType.UnsignedLong)] Lazy<IInterpolator> unsignedLongInterpolator,
            [NotNull] [KeyFilter(DataType.UnsignedShort)] Lazy<IInterpolator> unsignedShortInterpolator,
            [NotNull] Lazy<ISampleAndHoldInterpolator> sampleAndHoldInterpolator,
            [NotNull] ModuloInterpolatorFactory moduloInterpolatorFactory,
            [NotNull] Func<IConcurrentWeakReferenceCache<(double minimumValue, double maximumValue), IModuloInterpolator>> moduloInterpolatorCacheFactory)
        {
            m_doubleInterpolator = doubleInterpolator.ThrowIfNull(nameof(doubleInterpolator));
            m_floatInterpolator = floatInterpolator.ThrowIfNull(nameof(floatInterpolator));
            m_signedByteInterpolator = signedByteInterpolator.ThrowIfNull(nameof(signedByteInterpolator));
            m_signedIntegerInterpolator = signedIntegerInterpolator.ThrowIfNull(nameof(signedIntegerInterpolator));
            m_signedLongInterpolator = signedLongInterpolator.ThrowIfNull(nameof(signedLongInterpolator));
            m_signedShortInterpolator = signedShortInterpolator.ThrowIfNull(nameof(signedShortInterpolator));
            m_unsignedByteInterpolator = unsignedByteInterpolator.ThrowIfNull(nameof(unsignedByteInterpolator));
            m_unsignedIntegerInterpolator = unsignedIntegerInterpolator.ThrowIfNull(nameof(unsignedIntegerInterpolator));
            m_unsignedLongInterpolator = unsignedLongInterpolator.ThrowIfNull(nameof(unsignedLongInterpolator));
            m_unsignedShortInterpolator = unsignedShortInterpolator.ThrowIfNull(nameof(unsignedShortInterpolator));
            m_sampleAndHoldInterpolator = sampleAndHoldInterpolator.ThrowIfNull(nameof(sampleAndHoldInterpolator));
            m_moduloInterpolatorFactory = moduloInterpolatorFactory.ThrowIfNull(nameof(moduloInterpolatorFactory));
            // The cache factory is invoked once, so this selector keeps a single cache for its
            // whole lifetime.
            m_moduloInterpolatorCache = moduloInterpolatorCacheFactory.ThrowIfNull(nameof(moduloInterpolatorCacheFactory)).Invoke();
        }

        /// <inheritdoc cref="IInterpolatorSelector.Select"/>
        public IInterpolator Select(InterpolationMode interpolationMode, DataType dataType, IConvertible? minimumValue, IConvertible? maximumValue)
        {
            switch(interpolationMode)
            {
                // Linear ignores minimumValue and maximumValue and chooses by dataType alone.
                case InterpolationMode.Linear:
                {
                    return SelectLinearInterpolator(dataType);
                }

                // One sample-and-hold interpolator serves every data type; dataType and both
                // bounds are ignored.
                case InterpolationMode.SampleAndHold:
                    return m_sampleAndHoldInterpolator.Value;

                case InterpolationMode.Modulo:
                {
                    // With neither bound given, modulo falls back to plain linear interpolation,
                    // including the String/Json rejection and the unknown-type error.
                    if(minimumValue is null && maximumValue is null)
                    {
                        return SelectLinearInterpolator(dataType);
                    }

                    if(minimumValue is not null && maximumValue is not null)
                    {
                        // With both bounds given, only Double is handled; any other type throws
                        // before the bounds are read.
                        if(dataType != DataType.Double)
                        {
                            throw new NotImplementedException("Support for modulo interpolation for non-doubles is not yet implemented.");
                        }

                        // Casting an IConvertible to double is an unboxing conversion, so each
                        // bound must be a boxed double; a boxed int or float throws
                        // InvalidCastException rather than being converted.
                        var minimumDouble = (double)minimumValue;
                        var maximumDouble = (double)maximumValue;

                        // Example: Select(Modulo, Double, 0d, 360d) builds the key (0, 360). The
                        // first call runs the factory with 0 and 360 and stores the result; later
                        // calls with that pair get the stored instance back.
                        m_moduloInterpolatorCache.TryAddOrGetValue((minimumDouble, maximumDouble), () => m_moduloInterpolatorFactory.Invoke(minimumDouble, maximumDouble), out var value);
                        return value;
                    }

                    // Reached only when exactly one of the two bounds is null.
                    throw new ArgumentException("minimumValue and maximumValue must be representable in $DataType.");
                }

                // Any InterpolationMode value other than Linear, SampleAndHold or Modulo, such as
                // an integer cast to the enum, ends here.
                default:
                    throw new UnexpectedEnumValueException(nameof(interpolationMode), (int)interpolationMode, typeof(InterpolationMode));
            }
        }

        /// <summary>
        /// Returns the lazily created linear interpolator for a numeric data type; the first read
        /// of Value constructs it.
        /// </summary>
        private IInterpolator SelectLinearInterpolator(DataType dataType)
        {
            switch(dataType)
            {
                case DataType.Double:
                    return m_doubleInterpolator.Value;

                case DataType.Single:
                    return m_floatInterpolator.Value;

                case DataType.SignedByte:
                    return m_signedByteInterpolator.Value;

                case DataType.SignedInteger:
                    return m_signedIntegerInterpolator.Value;

                case DataType.SignedLong:
                    return m_signedLongInterpolator.Value;

                case DataType.SignedShort:
                    return m_signedShortInterpolator.Value;

                case DataType.UnsignedByte:
                    return m_unsignedByteInterpolator.Value;

                case DataType.UnsignedInteger:
                    return m_unsignedIntegerInterpolator.Value;

                case DataType.UnsignedLong:
                    return m_unsignedLongInterpolator.Value;

                case DataType.UnsignedShort:
                    return m_unsignedShortInterpolator.Value;

                // Text types have no numeric difference, so they get NotSupportedException instead
                // of the unexpected-enum error.
                case DataType.String:
                case DataType.Json:
                    throw new NotSupportedException($"{dataType} is not numerical and cannot be interpolated.");

                default:
                    throw new UnexpectedEnumValueException(nameof(dataType), (int)dataType, typeof(DataType));
            }
        }
    }
}
