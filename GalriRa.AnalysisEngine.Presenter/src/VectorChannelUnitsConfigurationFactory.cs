/*
 * Declares a factory that builds a vector channel units configuration from a vector channel tag
 * and an outing.
 */
using System;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Presenter
{
    public delegate IVectorChannelUnitsConfiguration VectorChannelUnitsConfigurationFactory(String vectorChannelTag, IOuting outing);
}
