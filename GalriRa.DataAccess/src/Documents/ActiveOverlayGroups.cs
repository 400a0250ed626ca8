/*
 * Keeps a set of active overlay groups keyed by their time ranges and refuses any group whose
 * range intersects one already held. Add checks the new range against every stored range with
 * Intersects before storing it. Remove deletes by range key and RemoveAll deletes by tag.
 * GetActiveAt scans the stored ranges for one that contains a given time.
 */
namespace GalriRa.DataAccess.Documents
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using GalriRa.DataAccess.Exceptions;
    using GalriRa.DataAccess.Extensions;
    using GalriRa.Tags.Overlays.Schema;
    using Qualefen.Data;

    public class ActiveOverlayGroups : IActiveOverlayGroups
    {
        private readonly ConcurrentDictionary<ITimeRange, IActiveOverlayGroup> m_activeOverlayGroupLookup = new();

        public void Add(IActiveOverlayGroup activeOverlayGroup)
        {
            if (activeOverlayGroup == null)
            {
                throw new ArgumentNullException(nameof(activeOverlayGroup));
            }

            // A linear scan: the first stored group that intersects aborts the add, and the
            // exception carries both that group and the rejected one.
            foreach(var containedGroup in m_activeOverlayGroupLookup)
            {
                if(activeOverlayGroup.TimeRange.Intersects(containedGroup.Key))
                {
                    throw new ActiveOverlayGroupOverlapException(containedGroup.Value, activeOverlayGroup);
                }
            }

            m_activeOverlayGroupLookup[activeOverlayGroup.TimeRange] = activeOverlayGroup;
        }

        public void RemoveAll(OverlayGroupTag tag)
        {
            foreach(var activeGroup in m_activeOverlayGroupLookup)
            {
                if(activeGroup.Value.Tag == tag)
                {
                    // Removing entries while enumerating is allowed on a ConcurrentDictionary,
                    // whose enumerator does not throw on concurrent changes.
                    m_activeOverlayGroupLookup.TryRemove(activeGroup.Key, out _);
                }
            }
        }

        public bool Remove(ITimeRange timeRange)
        {
            if(timeRange == null)
            {
                throw new ArgumentNullException(nameof(timeRange));
            }

            return m_activeOverlayGroupLookup.TryRemove(timeRange, out _);
        }

        public void Clear() => m_activeOverlayGroupLookup.Clear();

        public OverlayGroupTag? GetActiveAt(TimeSpan timeSpan)
        {
            // Returns the tag of the first range that contains the time. Dictionary order is
            // unspecified, and an empty collection or no match yields null.
            foreach(var timeRangeGroupPair in m_activeOverlayGroupLookup)
            {
                if(timeRangeGroupPair.Key.IsWithinRange(timeSpan))
                {
                    return timeRangeGroupPair.Value.Tag;
                }
            }

            return null;
        }

        public IEnumerable<IActiveOverlayGroup> Values => m_activeOverlayGroupLookup.Values;
    }
}
