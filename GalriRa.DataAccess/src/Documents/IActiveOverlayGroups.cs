using System;
using System.Collections.Generic;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Data;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Defines a collection of <see cref="IActiveOverlayGroup"/>s.
    /// </summary>
    public interface IActiveOverlayGroups
    {
        /// <summary>
        /// Adds an <see cref="IActiveOverlayGroup"/>.
        /// </summary>
        void Add(IActiveOverlayGroup activeOverlayGroup);

        /// <summary>
        /// Removes all groups with the given tag.
        /// </summary>
        void RemoveAll(OverlayGroupTag tag);

        /// <summary>
        /// Removes the group with the given time range.
        /// </summary>
        bool Remove(ITimeRange timeRange);

        /// <summary>
        /// Removes all groups.
        /// </summary>
        void Clear();

        /// <summary>
        /// Gets the tag of the group active at <paramref name="timeSpan"/>.
        /// </summary>
        OverlayGroupTag? GetActiveAt(TimeSpan timeSpan);

        /// <summary>
        /// Gets the groups.
        /// </summary>
        IEnumerable<IActiveOverlayGroup> Values { get; }
    }
}
