/*
 * Exception raised by ActiveOverlayGroups.Add, with both groups, when a group's time range
 * intersects one already held.
 */
namespace GalriRa.DataAccess.Exceptions
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;
    using GalriRa.DataAccess.Documents;
    using Qualefen.Attributes;

    /// <summary>
    /// Derives from InvalidOperationException, so callers that catch that type also catch this one.
    /// </summary>
    public sealed class ActiveOverlayGroupOverlapException : InvalidOperationException
    {
        /// <summary>
        /// Builds the message from each group's Tag and TimeRange, then keeps both groups. Every
        /// other constructor leaves ContainedGroup and AddedGroup null.
        /// </summary>
        public ActiveOverlayGroupOverlapException([ValidatedNotNull] IActiveOverlayGroup containedGroup, [ValidatedNotNull] IActiveOverlayGroup addedGroup)
            : this($"Tried to add active overlay group '{addedGroup.Tag}' at time range '{addedGroup.TimeRange}' which overlaps with contained active overlay group '{containedGroup.Tag}' at time range '{containedGroup.TimeRange}'.")
        {
            ContainedGroup = containedGroup;
            AddedGroup = addedGroup;
        }

        public ActiveOverlayGroupOverlapException()
        {
        }

        public ActiveOverlayGroupOverlapException(string message)
            : base(message)
        {
        }

        public ActiveOverlayGroupOverlapException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor, which passes through to the base type only.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public ActiveOverlayGroupOverlapException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public IActiveOverlayGroup ContainedGroup { get; }

        public IActiveOverlayGroup AddedGroup { get; }
    }
}
