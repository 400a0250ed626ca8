using System.Collections;
using System.Collections.Generic;
using GalriRa.Overlays.Providers;

namespace GalriRa.Overlays
{
    /// <summary>
    /// Bounded buffer of overlay samples: once full, each new sample drops the oldest. Enumerates
    /// from the oldest to the newest.
    /// </summary>
    public class OverlayValueBuffer : IOverlayValueBuffer
    {
        private readonly Queue<OverlayValue> m_values;
        private readonly int m_capacity;
        private readonly object m_lock = new();

        public OverlayValueBuffer(int capacity)
        {
            m_capacity = capacity;
            m_values = new Queue<OverlayValue>();
        }

        public void Add(OverlayValue value)
        {
            lock (m_lock)
            {
                m_values.Enqueue(value);

                while (m_values.Count > m_capacity)
                    m_values.Dequeue();
            }
        }

        public void Clear()
        {
            lock (m_lock)
                m_values.Clear();
        }

        /// <summary>
        /// Enumerates a copy, so samples may be added while the caller enumerates.
        /// </summary>
        public IEnumerator<OverlayValue> GetEnumerator()
        {
            lock (m_lock)
                return ((IEnumerable<OverlayValue>)m_values.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose() => Clear();
    }
}
