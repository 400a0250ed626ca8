/*
 * Reports whether the current region uses the metric system, read on each access.
 */
using System.Globalization;

namespace GalriRa.Apps.Sessions
{
    public class RegionInfoSession : IRegionInfoSession
    {
        public bool IsMetric => RegionInfo.CurrentRegion.IsMetric;
    }
}
