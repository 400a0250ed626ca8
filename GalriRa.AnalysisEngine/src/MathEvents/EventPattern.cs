using GalriRa.AnalysisEngine.Providers.Events;
using System;
using System.Collections.Generic;

namespace GalriRa.AnalysisEngine.MathEvents
{
	/// <summary>
	/// Identifies a pattern of <see cref="IEvent"/>s that occur together.
	/// </summary>
	public class EventPattern : IEventPattern
	{
		readonly string[] m_tags;

		/// <summary>
		/// Initializes an <see cref="EventPattern"/> instance to match the specified sequence of events.
		/// </summary>
		/// <param name="tags">
		/// The ordered list of event tags to match against.
		/// </param>
		public EventPattern(params string[] tags)
		{
			m_tags = tags ?? throw new ArgumentNullException(nameof(tags));
			// An empty pattern would leave no tag to compare against.
			if (m_tags.Length == 0)
				throw new ArgumentException($"{nameof(tags)} must be non-empty.");
		}

		/// <inheritdoc/>
		public IEnumerable<(int index, int count)> Matches(IReadOnlyList<IEvent> events, bool overlap = true)
		{
			_ = events ?? throw new ArgumentNullException(nameof(events));

			// matchIndex: The start index of an attempted event tag match.
			// If no match occurs at this point then matchIndex increases by 1
			// and i restarts from it.
			// 
			// If a match occurs then i is increased to check the next event tag.
			// If all event tags match then the event group, from matchIndex to i, is returned as a match.
			// The next matchIndex is then matchIndex + 1 to find overlapping event groups
			// or i if overlap is false.

			int maxTagsIndex = m_tags.Length - 1;

			int matchIndex = 0;
			int i = 0;
			// Restarts the scan one event after the last attempted start, so every start position
			// is tried.
			void advanceMatchIndex() => i = ++matchIndex;

			int end = events.Count;
			while (i < end)
			{
				IEvent @event = events[i];
				// This is the position within the pattern. It stays below the tag count, because a
				// full match always moves matchIndex forward.
				int tagIndex = i - matchIndex;

				if (@event.GroupTag == m_tags[tagIndex])
				{
					++i;
					if (tagIndex == maxTagsIndex)
					{
						// The count always equals the pattern length, since the tags must match
						// consecutive events.
						yield return (matchIndex, i - matchIndex);
						if (overlap)
							advanceMatchIndex();
						else
							matchIndex = i;
					}
				}
				else
				{
					advanceMatchIndex();
				}
			}
		}
	}
}
