/*
 * Works with outing properties by tag through an async, cancellable call in two forms. The
 * single-tag overload returns a success flag with the property. The multi-tag overload returns a
 * collection of properties. Tags exposes a set of strings.
 */
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System;

namespace GalriRa.AnalysisEngine.Generators;

public interface ICalculatedOutingPropertyGenerator
{
    IEnumerable<string> Tags { get; }

    /// <exception cref="ArgumentNullException"/>
    /// <exception cref="ArgumentException"/>
    /// <exception cref="UnsupportedOutingDataTypeException"/>
    Task<(bool success, IOutingProperty value)> TryGetAndPersistForAsync(string tag, CancellationToken cancellationToken = default);

    /// <exception cref="ArgumentNullException"/>
    /// <exception cref="ArgumentException"/>
    /// <exception cref="UnsupportedOutingDataTypeException"/>
    Task<IEnumerable<IOutingProperty>> TryGetAndPersistForAsync(IEnumerable<string> tags, CancellationToken cancellationToken = default);
}
