/*
 * Holds one notifiable boolean switch for each of nine timing overlays. Each switch is made by a
 * separate Create(true) call on the injected factory and exposed through a get-only property. The
 * metric and imperial variants are separate switches, so turning one on or off does not change its
 * counterpart.
 */
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey
{
    public class OspreyOverlaysSettings :
        IOspreyOverlaysSettings
    {
        public OspreyOverlaysSettings(INotifiableValueFactory notifiableValueFactory)
        {
            // Only this first call runs ThrowIfNull on the factory. The remaining Create calls
            // rely on that check having run first, so keep this assignment ahead of the others.
            m_0To96Value = notifiableValueFactory
                .ThrowIfNull(nameof(notifiableValueFactory))
                .Create(true);
            m_0To160Value = notifiableValueFactory.Create(true);
            m_0To160To0Value = notifiableValueFactory.Create(true);
            m_to402mValue = notifiableValueFactory.Create(true);
            m_0To60mphValue = notifiableValueFactory.Create(true);
            m_0To100mphValue = notifiableValueFactory.Create(true);
            m_0To100To0mphValue = notifiableValueFactory.Create(true);
            m_quarterMileValue = notifiableValueFactory.Create(true);
            m_customValue = notifiableValueFactory.Create(true);
        }

        /// <summary>
        /// Each property returns the reference stored by the constructor, so every read gives a
        /// caller the same object to read, change or subscribe to.
        /// </summary>
        public INotifiableValue<bool> TimingOverlay0To96kph => m_0To96Value;
        public INotifiableValue<bool> TimingOverlay0To160kph => m_0To160Value;
        public INotifiableValue<bool> TimingOverlay0To160To0kph => m_0To160To0Value;
        public INotifiableValue<bool> TimingOverlayTo402m => m_to402mValue;
        public INotifiableValue<bool> TimingOverlay0To60mph => m_0To60mphValue;
        public INotifiableValue<bool> TimingOverlay0To100mph => m_0To100mphValue;
        public INotifiableValue<bool> TimingOverlay0To100To0mph => m_0To100To0mphValue;
        public INotifiableValue<bool> TimingOverlayQuarterMile => m_quarterMileValue;
        public INotifiableValue<bool> TimingOverlayCustom => m_customValue;

        /// <summary>
        /// Backing fields are set once in the constructor and not assigned anywhere else in the
        /// class.
        /// </summary>
        private INotifiableValue<bool> m_0To96Value;
        private INotifiableValue<bool> m_0To160Value;
        private INotifiableValue<bool> m_0To160To0Value;
        private INotifiableValue<bool> m_to402mValue;
        private INotifiableValue<bool> m_0To60mphValue;
        private INotifiableValue<bool> m_0To100mphValue;
        private INotifiableValue<bool> m_0To100To0mphValue;
        private INotifiableValue<bool> m_quarterMileValue;
        private INotifiableValue<bool> m_customValue;
    }
}
