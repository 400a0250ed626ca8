/*
 * Immutable pair of a primary and a reference measurement. The constructor throws
 * ArgumentNullException if either is null, so both properties are non-null once the object exists.
 */
using Qualefen.Data;
using System;

namespace GalriRa.AnalysisEngine.Presenter.Data
{
    public class ComparisonMeasurement : IComparisonMeasurement
    {
        public ComparisonMeasurement(IMeasurement primaryValue, IMeasurement referenceValue)
        {
            PrimaryValue = primaryValue ?? throw new ArgumentNullException(nameof(primaryValue));
            ReferenceValue = referenceValue ?? throw new ArgumentNullException(nameof(referenceValue));
        }

        public IMeasurement PrimaryValue { get; }
        public IMeasurement ReferenceValue { get; }
    }
}
