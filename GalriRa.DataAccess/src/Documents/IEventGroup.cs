using System.Collections.Generic;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Defines a group of <see cref="IEventRecord"/>s.
    /// </summary>
    public interface IEventGroup
    {
        /// <summary>
        /// Gets the tag.
        /// </summary>
        string Tag { get; }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the events.
        /// </summary>
        IReadOnlyList<IEventRecord> Events { get; }

        /// <summary>
        /// Adds an event.
        /// </summary>
        void Add(IEventRecord eventRecord);
    }
}
