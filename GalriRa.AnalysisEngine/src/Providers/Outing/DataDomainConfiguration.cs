/*
 * Abstract configuration base whose one member is the unit a derived configuration supplies.
 */
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Providers.Outing
{
    public abstract class DataDomainConfiguration : IDataDomainConfiguration
    {
        public abstract UnitTag UnitTag { get; }
    }
}
