/*
 * Builds a fresh GpsAnomalyInfo for each outing. Its offset comes from the leap-second calculator
 * applied to that outing, so anomaly state is never shared between two Create calls.
 */
using GalriRa.DataAccess.Documents;
using System;

namespace GalriRa.Mp4.v4.Channels.GpsAnomaly
{
    public class GpsAnomalyInfoFactory : IGpsAnomalyInfoFactory
    {
        private readonly IGpsLeapSecondOffsetCalculator m_calculator;

        public GpsAnomalyInfoFactory(IGpsLeapSecondOffsetCalculator calculator)
        {
            m_calculator = calculator
                ?? throw new ArgumentNullException(nameof(calculator));
        }

        public IGpsAnomalyInfo Create(IOuting outing)
        {
            if (outing == null)
            {
                throw new ArgumentNullException(nameof(outing));
            }

            return new GpsAnomalyInfo(m_calculator.CalculateOffset(outing));
        }
    }
}
