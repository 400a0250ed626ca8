/*
 * Serves as the shared base for data domains that map timestamps to values of type TValue over
 * ranges of type TRange. It takes its unit from the configuration and creates observable Cursor,
 * Range and SubRange holders. Lookups in both directions are left to derived classes, which also
 * report validity.
 */
using System;
using Qualefen.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Providers.Outing
{
    public abstract class DataDomain<TValue, TRange> : IDataDomain<TValue, TRange> where TValue : notnull
    {
        private bool m_isValid;

        protected DataDomain(IDataDomainConfiguration dataDomainConfiguration, INotifiableValueFactory notifiableValueFactory)
        {
            if (dataDomainConfiguration == null)
            {
                throw new ArgumentNullException(nameof(dataDomainConfiguration));
            }
            
            if (notifiableValueFactory == null)
            {
                throw new ArgumentNullException(nameof(notifiableValueFactory));
            }
            
            this.UnitTag = dataDomainConfiguration.UnitTag;
            // Each holder starts at the type's default value, which is null for reference types,
            // until it is set.
            this.Cursor = notifiableValueFactory.Create<TValue>(default!);
            this.Range = notifiableValueFactory.Create<TRange>(default!);
            this.SubRange = notifiableValueFactory.Create<TRange>(default!);
        }

        public bool IsValid
        {
            get => this.m_isValid;
            // Only derived classes change validity. The event fires only on an actual change and
            // carries the new value, so repeating the same value raises nothing.
            protected set
            {
                if (this.m_isValid != value)
                {
                    this.m_isValid = value;
                    this.IsValidChanged?.Invoke(this, value);
                }
            }
        }

        public UnitTag UnitTag { get; }

        public event EventHandler<bool>? IsValidChanged;

        public INotifiableValue<TValue> Cursor { get; }

        public INotifiableValue<TRange> Range { get; }

        public INotifiableValue<TRange> SubRange { get; }

        public abstract Task<TValue> GetDomainValueAtAsync(TimeSpan timestamp,
            CancellationToken cancellationToken = default);

        public abstract IAsyncEnumerable<(TimeSpan, TValue)> GetDomainValuesForAsync(ITimeRange timeRange,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// The flag reports whether a timestamp exists for the given domain value.
        /// </summary>
        public abstract Task<(bool hasTimestamp, TimeSpan timestamp)> TryGetTimestampForAsync(TValue domainValue,
            CancellationToken cancellationToken = default);
    }
}
