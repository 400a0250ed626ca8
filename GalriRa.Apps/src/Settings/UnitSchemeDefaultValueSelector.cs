/*
 * Chooses the default unit scheme from the current culture and region, computing it once on first
 * request and returning the same value after that. The exact culture names en-US and en-GB pick
 * the US and UK schemes. Any other culture falls back to the region's metric flag.
 */
using System;
using System.Threading;
using GalriRa.Apps.Sessions;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;

namespace GalriRa.Apps.Settings
{
    public class UnitSchemeDefaultValueSelector : IUnitSchemeDefaultValueSelector
    {
        private readonly Lazy<UnitSchemeTag> m_defaultValue;

        private const string s_ukCulture = "en-GB";
        private const string s_usCulture = "en-US";

        public UnitSchemeDefaultValueSelector(Lazy<ICultureInfoSession> cultureInfoSession, Lazy<IRegionInfoSession> regionInfoSession)
        {
            if (cultureInfoSession == null)
                throw new ArgumentNullException(nameof(cultureInfoSession));

            if (regionInfoSession == null)
                throw new ArgumentNullException(nameof(regionInfoSession));

            // Because the Lazy caches the result, a culture change after the first call does not
            // alter the default.
            m_defaultValue = new Lazy<UnitSchemeTag>(() => DetermineDefaultValue(cultureInfoSession, regionInfoSession), LazyThreadSafetyMode.ExecutionAndPublication);
        }

        public UnitSchemeTag SelectDefaultValue() => m_defaultValue.Value;

        private static UnitSchemeTag DetermineDefaultValue(Lazy<ICultureInfoSession> cultureInfoSession, Lazy<IRegionInfoSession> regionInfoSession)
        {
            UnitSchemeTag defaultUnitSchemeTag;
            var currentCultureName = cultureInfoSession.Value.CurrentCultureName;

            // The comparison is ordinal and case-sensitive, so only the exact names match; for
            // example, fr-FR falls through to the region check.
            if (string.Equals(currentCultureName, s_usCulture, StringComparison.Ordinal))
            {
                defaultUnitSchemeTag = UnitSchemeTags.US;
            }
            else if (string.Equals(currentCultureName, s_ukCulture, StringComparison.Ordinal))
            {
                defaultUnitSchemeTag = UnitSchemeTags.UK;
            }
            else
            {
                // The region session is resolved only on this branch, so the US and UK cultures
                // never create it.
                var currentRegionInfo = regionInfoSession.Value;

                //According to https://stackoverflow.com/a/4225862 IsMetric [is] only true if they are using a metric measurement scheme (ISO)
                //In which case, metric unit scheme should be selected. 
                //Otherwise it will default to US unit scheme
                defaultUnitSchemeTag = currentRegionInfo.IsMetric ? UnitSchemeTags.Metric : UnitSchemeTags.US;
            }

            return defaultUnitSchemeTag;
        }
    }
}
