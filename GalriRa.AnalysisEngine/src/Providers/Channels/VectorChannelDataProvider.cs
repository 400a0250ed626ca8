using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Providers.Channels
{
    /// <summary>
    ///     Represents a channel data provider with vector data.
    ///     Data is stored in consecutive channels, so values must be fetched from each channel.
    /// </summary>
    public class VectorChannelDataProvider : IVectorChannelDataProvider
    {
        private readonly IReadOnlyList<IChannelDataProvider> m_components;
        private readonly VectorMeasurementFactory m_vectorMeasurementFactory;

        private bool m_isDisposed;

        /// <summary>
        ///     Initializes a new instance of the <see cref="VectorChannelDataProvider" /> class.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="channelDataProviders">The channel data providers.</param>
        /// <param name="vectorMeasurementFactory">The vector measurement factory.</param>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public VectorChannelDataProvider(string tag, IEnumerable<IChannelDataProvider> channelDataProviders, VectorMeasurementFactory vectorMeasurementFactory)
        {
            // At least one component is required, and none may be null, because every vector is
            // built from one value per component.
            if (channelDataProviders == null || !channelDataProviders.Any() || channelDataProviders.Any(c => c == null))
            {
                throw new ArgumentNullException(nameof(channelDataProviders));
            }

            // The components are copied to an array, so the set is fixed after construction and a
            // lazy sequence is enumerated only once here.
            m_components = channelDataProviders.ToArray();
            m_vectorMeasurementFactory = vectorMeasurementFactory ?? throw new ArgumentNullException(nameof(vectorMeasurementFactory));

            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));

            foreach (var component in m_components)
            {
                // A change to any component invalidates the whole vector. The matching unsubscribe
                // happens in Dispose.
                component.Invalidated += m_component_Invalidated;
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        ///     <see langword="true" /> to release both managed and unmanaged resources;
        ///     <see langword="false" /> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes disposal run only once, so handlers are never removed twice.
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;

                foreach (var component in m_components)
                {
                    component.Invalidated -= m_component_Invalidated;
                }
            }
        }

        /// <inheritdoc />
        public string Tag { get; }

        /// <summary>
        ///     Gets the individual component channel data providers contained by this.
        /// </summary>
        /// <value>
        ///     The components.
        /// </value>
        public IEnumerable<IChannelDataProvider> Components => m_components;

        /// <inheritdoc />
        public async ValueTask<IVectorMeasurement> GetValueAtAsync(TimeSpan time, CancellationToken cancellationToken = default)
        {
            var vector = m_vectorMeasurementFactory(); // Not using pooling due to factory parameters.

            var count = m_components.Count;
            var measurementTasks = new List<ValueTask<IMeasurement>>(count);

            // Kick off all our tasks up front so they can process in parallel.
            foreach (var component in m_components)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // All component reads start before any is awaited. Each ValueTask is stored and
                // awaited exactly once, in the loop below.
                measurementTasks.Add(component.GetValueAtAsync(time, cancellationToken));
            }

            // Iterate through our elements, awaiting each one (note this might not be in order) and job done.
            for (var i = 0; i != count; i++)
            {
                // If cancellation happens here, the reads that were already started are left
                // unawaited.
                cancellationToken.ThrowIfCancellationRequested();

                // Tags and results are paired by the same index, so each value is added under the
                // tag of the channel it came from.
                var channelTag = m_components[i].Tag;
                var value = await measurementTasks[i].ConfigureAwait(false);

                vector.Add(channelTag, value);
            }

            return vector;
        }

        /// <inheritdoc />
        public async IAsyncEnumerable<(TimeSpan Time, IVectorMeasurement Value)> GetValuesInRangeAsync(ITimeRange range, TimeSpan interval, [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            if (range == null)
            {
                throw new ArgumentNullException(nameof(range));
            }

            // Synchronous composition.
            for (var time = range.Start; time <= range.End; time += interval)
            {
                cancellationToken.ThrowIfCancellationRequested();

                (TimeSpan time, IVectorMeasurement measurement) value = default;

                // Each time point is fetched and yielded before the next one starts, so results
                // come out in time order.
                value = (time, await GetValueAtAsync(time, cancellationToken).ConfigureAwait(false));

                yield return value;
            }

            yield break;
        }

        /// <inheritdoc />
        public event EventHandler Invalidated;

        private void m_component_Invalidated(object sender, EventArgs e)
        {
            // The vector is passed as the sender instead of the component that raised the event.
            Invalidated?.Invoke(this, EventArgs.Empty);
        }
    }
}
