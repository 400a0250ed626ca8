/*
 * Looks up calculated property factories by tag. It lists the known tags and offers a check and a
 * try-get.
 */
using System.Collections.Generic;

namespace GalriRa.AnalysisEngine.Providers.Outing.Properties;

public interface ICalculatedOutingPropertyFactoryRepository
{
    IEnumerable<string> Tags { get; }

    bool HasFactory(string tag);
    bool TryGetFactory(string tag, out ICalculatedOutingPropertyFactory factory);
}
