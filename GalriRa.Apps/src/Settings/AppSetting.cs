/*
 * Wraps one persisted setting, identified by a tag, as a typed value guarded by a reader/writer
 * lock. Reading Value takes the read lock and asks the subclass for the stored value. Update and
 * the Value setter take the write lock, compare the values, write through the subclass, and raise
 * ValueChanged only after the lock is released. The bool, double and enum subclasses just map
 * GetSettingValue and UpdateValue onto the matching get and set calls of the persistence store,
 * using the same tag.
 */
using GalriRa.Apps.Services;
using GalriRa.Apps.Settings;
using Qualefen;
using Qualefen.Data;
using Qualefen.Threading;
using System;
using System.Collections.Generic;
using static Qualefen.Extensions.StringExtensions;
using static Qualefen.Extensions.ThrowHelper;

namespace GalriRa.Apps.Settings
{
    public abstract class AppSettingBase<T> : IAppSetting<T>
    {
        public event EventHandler<ValueChangedEventArgs<T>>? ValueChanged;

        public T Value
        {
            get
            {
                T value;

                using (m_readerWriterLockSlim.EnterRead())
                {
                    value = GetSettingValue();
                }

                return value;
            }

            set => Update(value);
        }

        protected string AppSettingTag { get; }
        protected IAppSettingsPersistence AppSettingsPersistence { get; }
        private readonly IReaderWriterLockSlim m_readerWriterLockSlim;

        protected AppSettingBase(string appSettingTag, IAppSettingsPersistence? appSettingsPersistence, ReaderWriterLockSlimFactory readerWriterLockSlimFactory)
        {
            appSettingTag.ThrowIfNullOrWhiteSpace(nameof(appSettingTag));
            readerWriterLockSlimFactory.ThrowIfNull(nameof(readerWriterLockSlimFactory));

            AppSettingTag = appSettingTag;
            AppSettingsPersistence = appSettingsPersistence;
            // Each instance calls the factory once, here, with true; every read, write and reset
            // of this setting goes through the lock it returns.
            m_readerWriterLockSlim = readerWriterLockSlimFactory.Invoke(true);
        }

        public void Update(T value)
        {
            T oldValue;

            using (m_readerWriterLockSlim.EnterWrite())
            {
                oldValue = GetSettingValue();

                // Equal values end the call early: setting an AppSettingBool that is already true
                // to true writes nothing and raises no event. EqualityComparer<T>.Default treats
                // NaN as equal to NaN for double, so writing NaN over NaN is skipped as well.
                if (EqualityComparer<T>.Default.Equals(oldValue, value))
                {
                    return;
                }

                UpdateValue(value);
            }

            // Raised after the write lock is released, so handlers run without holding it. The old
            // value was read inside the lock, so it matches the value that was actually replaced.
            ValueChanged?.Invoke(this, new ValueChangedEventArgs<T>(oldValue, value));
        }

        public void ResetToDefault()
        {
            (object oldValue, object newValue) values;

            using (m_readerWriterLockSlim.EnterWrite())
            {
                // Reset is delegated to the store, which returns the old and new values as
                // objects. They are cast to T for the event, which is raised even when the two
                // values are equal.
                values = AppSettingsPersistence.ResetToDefault(AppSettingTag);
            }

            ValueChanged?.Invoke(this, new ValueChangedEventArgs<T>((T)values.oldValue, (T)values.newValue));
        }

        /// <summary>
        /// Both hooks run only while the base class holds the lock: the read lock for
        /// GetSettingValue in Value, and the write lock for both hooks in Update.
        /// </summary>
        protected abstract T GetSettingValue();
        protected abstract void UpdateValue(T value);
    }

    public class AppSettingBool : AppSettingBase<bool>
    {
        /// <inheritdoc/>
        public AppSettingBool(string appSettingTag, IAppSettingsPersistence appSettingsPersistence, ReaderWriterLockSlimFactory readerWriterLockSlim)
            : base(appSettingTag, appSettingsPersistence, readerWriterLockSlim) { }

        protected override bool GetSettingValue()
        {
            return AppSettingsPersistence.GetBool(AppSettingTag);
        }

        protected override void UpdateValue(bool value)
        {
            AppSettingsPersistence.SetBool(AppSettingTag, value);
        }
    }

    public class AppSettingDouble : AppSettingBase<double>
    {
        /// <inheritdoc/>
        public AppSettingDouble(string appSettingTag, IAppSettingsPersistence appSettingsPersistence, ReaderWriterLockSlimFactory readerWriterLockSlim)
            : base(appSettingTag, appSettingsPersistence, readerWriterLockSlim) { }

        protected override double GetSettingValue()
        {
            return AppSettingsPersistence.GetDouble(AppSettingTag);
        }

        protected override void UpdateValue(double value)
        {
            AppSettingsPersistence.SetDouble(AppSettingTag, value);
        }
    }

    public class AppSettingEnumeration<T> : AppSettingBase<T> where T : struct, Enum, IConvertible
    {
        /// <inheritdoc/>
        public AppSettingEnumeration(string appSettingTag, IAppSettingsPersistence appSettingsPersistence, ReaderWriterLockSlimFactory readerWriterLockSlim)
            : base(appSettingTag, appSettingsPersistence, readerWriterLockSlim) { }

        protected override T GetSettingValue()
        {
            return AppSettingsPersistence.GetEnum<T>(AppSettingTag);
        }

        protected override void UpdateValue(T value)
        {
            AppSettingsPersistence.SetEnum(AppSettingTag, value);
        }
    }
}
