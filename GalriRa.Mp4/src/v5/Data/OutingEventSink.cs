/*
 * Stores each event data block as an information-level event record in the outing, grouping
 * records by the block's event group tag. The first block for a tag creates a group holding that
 * record and adds it to the outing, and later blocks append to that group. All records share one
 * event source, created on first use. CompleteAsync has nothing to do.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Extensions;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Collections;

namespace GalriRa.Mp4.v5.Data
{
	public class OutingEventSink : IOutingEventSink
	{
		private readonly IOuting m_outing;
		private readonly EventGroupFactory m_eventGroupFactory;
		private readonly EventRecordFactory m_eventRecordFactory;

		private readonly Lazy<IEventSource> m_eventSource;

		public OutingEventSink(
			IOuting outing,
			EventGroupFactory eventGroupFactory,
			EventRecordFactory eventRecordFactory,
			EventSourceFactory eventSourceFactory)
		{
			// Checked before the lambda captures it, so a null factory fails at construction
			// rather than on the first Accept.
			_ = eventSourceFactory.ThrowIfNull(nameof(eventSourceFactory));
			m_outing = outing.ThrowIfNull(nameof(outing));
			m_eventGroupFactory = eventGroupFactory.ThrowIfNull(nameof(eventGroupFactory));
			m_eventRecordFactory = eventRecordFactory.ThrowIfNull(nameof(eventRecordFactory));

			// ExecutionAndPublication ensures the source is created only once, even if several
			// Accept calls arrive concurrently.
			m_eventSource = new Lazy<IEventSource>(() => eventSourceFactory
				.Invoke("com.qualefen.eventsource.outingeventgrouppopulator", 0, default(EventSourceType)), LazyThreadSafetyMode.ExecutionAndPublication);
		}

		public DataBlockType DataBlockType => DataBlockType.Event;

		public void Accept(EventDataBlock dataBlock, CancellationToken cancellationToken = default)
		{
			dataBlock.ThrowIfNull(nameof(dataBlock));

			var eventRecord = m_eventRecordFactory.Invoke(
				m_eventSource.Value,
				EventSeverity.Information,
				dataBlock.Timestamp,
				0);

			// Groups are matched by tag only. When a group is created, its id is taken from
			// whichever block comes first.
			var (exists, eventGroup) = m_outing.EventGroups.TryGet(dataBlock.EventGroup.Tag);
			if (!exists)
			{
				eventGroup = m_eventGroupFactory.Invoke(
					dataBlock.EventGroup.Tag,
					dataBlock.EventGroup.Id,
					null,
					events: new List<IEventRecord> { eventRecord });

				// A false result means a group with this tag appeared between TryGet and TryAdd,
				// and throwing keeps the record from being silently lost.
				if (!m_outing.EventGroups.TryAdd(eventGroup))
				{
					//Probably a concurrency error. Let's not ignore it.
					throw new InvalidOperationException($"EventGroup with tag {eventGroup.Tag} couldn't be added. Most likely due to a concurrency mishap.");
				}
			}
			else eventGroup.Add(eventRecord);
		}

		public Task CompleteAsync(CancellationToken cancellationToken = default) 
			=> Task.CompletedTask;
	}
}
