/*
 * Converts between an outing's stored list of active overlay groups and the collection the
 * documents use, handing each group to the single-group translator. Reading builds a new
 * collection from the factory and accepts a missing list. Writing requires a collection and
 * returns a new list in the order its Values enumerate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriRa.DataAccess.Documents;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
    /// <summary>
    /// Translates an outing's active overlay groups to and from the stored list; a missing list
    /// gives an empty collection.
    /// </summary>
    public class ActiveOverlayGroupsTranslator : IActiveOverlayGroupsTranslator
    {
        private readonly IActiveOverlayGroupTranslator m_activeOverlayGroupTranslator;
        /// <summary>
        /// Called once per TranslateFrom, so each read gets its own collection instance rather than
        /// a shared one.
        /// </summary>
        private readonly Func<IActiveOverlayGroups> m_activeOverlayGroupsFactory;

        public ActiveOverlayGroupsTranslator(IActiveOverlayGroupTranslator activeOverlayGroupTranslator, Func<IActiveOverlayGroups> activeOverlayGroupsFactory)
        {
            m_activeOverlayGroupTranslator = activeOverlayGroupTranslator ?? throw new ArgumentNullException(nameof(activeOverlayGroupTranslator));
            m_activeOverlayGroupsFactory = activeOverlayGroupsFactory ?? throw new ArgumentNullException(nameof(activeOverlayGroupsFactory));
        }

        public IActiveOverlayGroups TranslateFrom(List<ActiveOverlayGroup> internalDocumentComponent)
        {
            var activeOverlayGroups = m_activeOverlayGroupsFactory();

            // A null stored list reads as an empty collection instead of throwing.
            foreach (var activeOverlayGroup in internalDocumentComponent ?? Enumerable.Empty<ActiveOverlayGroup>())
            {
                activeOverlayGroups.Add(m_activeOverlayGroupTranslator.TranslateFrom(activeOverlayGroup));
            }

            return activeOverlayGroups;
        }

        public List<ActiveOverlayGroup> TranslateTo(IActiveOverlayGroups documentComponent)
        {
            // Writing is stricter than reading: a null collection throws instead of becoming an
            // empty list.
            if (documentComponent == null)
                throw new ArgumentNullException(nameof(documentComponent));

            return documentComponent.Values.Select(g => m_activeOverlayGroupTranslator.TranslateTo(g)).ToList();
        }
    }
}
