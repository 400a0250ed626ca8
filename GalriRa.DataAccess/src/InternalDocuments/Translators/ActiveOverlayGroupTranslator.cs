/*
 * Converts between an active overlay group and its stored record. TranslateFrom builds the time
 * range from the stored tick counts through the injected range factory and wraps the tag text in
 * an OverlayGroupTag. It then passes these and the version to the group factory. TranslateTo reads
 * the same three parts back out as ticks, the tag's Value and the version. A range from 1.5 s to 2
 * s is stored as 15000000 and 20000000 ticks.
 */
using System;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Data;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
    /// <summary>
    /// Translates an active overlay group to and from its stored form; the time range is kept as
    /// start and end ticks.
    /// </summary>
    public class ActiveOverlayGroupTranslator : IActiveOverlayGroupTranslator
    {
        private readonly ActiveOverlayGroupFactory m_activeOverlayGroupFactory;
        private readonly TimeRangeFactory m_timeRangeFactory;

        /// <summary>
        /// Both factories are delegates, and null is rejected here, so neither translation method
        /// can invoke a missing factory.
        /// </summary>
        public ActiveOverlayGroupTranslator(ActiveOverlayGroupFactory activeOverlayGroupFactory, TimeRangeFactory timeRangeFactory)
        {
            m_activeOverlayGroupFactory = activeOverlayGroupFactory ?? throw new ArgumentNullException(nameof(activeOverlayGroupFactory));
            m_timeRangeFactory = timeRangeFactory ?? throw new ArgumentNullException(nameof(timeRangeFactory));
        }

        public IActiveOverlayGroup TranslateFrom(ActiveOverlayGroup internalDocumentComponent)
        {
            if (internalDocumentComponent == null)
                throw new ArgumentNullException(nameof(internalDocumentComponent));

            // The arguments go in the factory's order: time range, then tag, then version.
            return m_activeOverlayGroupFactory(
                m_timeRangeFactory(TimeSpan.FromTicks(internalDocumentComponent.Start), TimeSpan.FromTicks(internalDocumentComponent.End)),
                new OverlayGroupTag(internalDocumentComponent.Tag),
                internalDocumentComponent.Version);
        }

        public ActiveOverlayGroup TranslateTo(IActiveOverlayGroup documentComponent)
        {
            if (documentComponent == null)
                throw new ArgumentNullException(nameof(documentComponent));

            return new ActiveOverlayGroup
            {
                Start = documentComponent.TimeRange.Start.Ticks,
                End = documentComponent.TimeRange.End.Ticks,
                Tag = documentComponent.Tag.Value,
                Version = documentComponent.Version,
            };
        }
    }
}
