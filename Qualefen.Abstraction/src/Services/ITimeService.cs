/*
 * Int64 local and synced times with start values and a duration. Clients register an Action<Int64>
 * with an interval in milliseconds, and RemoveClient takes that handler.
 */
using System;

namespace Qualefen.Services {
	public interface ITimeClient {
		Action<Int64> Handler { get; }
		void UpdateTime(Int64 systemTimeInTicks);
		}

	public interface ITimeService : IDisposable {
		Int64 LocalTime { get; }
		Int64 SyncedTime { get; }
		Int64 Duration { get;}
		Int64 LocalStartTime { get; }
		Int64 SyncedStartTime { get; }
		Func<Int64, Int64> SyncedTimeProvider { get; set; }
		void Start();
		void Reset();
		void AddClient(Action<Int64> handler, Int32 timeIntervalInMs);
		void RemoveClient(Action<Int64> handler);
		}
	}
