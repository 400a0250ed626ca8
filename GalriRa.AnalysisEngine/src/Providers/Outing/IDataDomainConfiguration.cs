/*
 * The base configuration of a data domain, which carries only its unit tag.
 */
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Providers.Outing;

public interface IDataDomainConfiguration
{
    UnitTag UnitTag { get; }
}
