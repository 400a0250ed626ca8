/*
 * Declares the factory for a map between player and video data domains. Each side supplies a start
 * time, a provider of double domain values and a domain range, and a video offset is passed last.
 */
using System;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter
{
    public delegate IDataDomainTimeMap DataDomainTimeMapFactory(TimeSpan playerStart,
                                                                IDomainValueProvider<Double> playerDomain,
                                                                IRange playerDomainRange,
                                                                TimeSpan videoStart,
                                                                IDomainValueProvider<Double> videoDomain,
                                                                IRange videoDomainRange,
                                                                TimeSpan videoOffset);
}
