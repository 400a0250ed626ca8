/*
 * Picks a default outing name from the hour of a timestamp, placing it in one of four day periods.
 * The text for each period comes from a provider delegate, which falls back to a resource string
 * when none is passed in.
 */
using System;

namespace GalriRa.DataAccess.Services
{
    /// <summary>
    /// An implementation of <see cref="IOutingDefaultNameService"/> that
    /// produces default names for outings based upon the time of day they occurred.
    /// </summary>
    public class OutingDefaultNameService
        : IOutingDefaultNameService
    {
        private readonly Func<string> m_morningDriveStringProvider;
        private readonly Func<string> m_afternoonDriveStringProvider;
        private readonly Func<string> m_eveningDriveStringProvider;
        private readonly Func<string> m_nightDriveStringProvider;

        /// <summary>
        /// Each range includes both of its ends: 5–11 is morning, 12–17 afternoon and 18–21
        /// evening. Hours 22–23 and 0–4 fall through to night.
        /// </summary>
        private const int s_morningBeginsHour = 5;
        private const int s_morningEndsHour = 11;
        private const int s_afternoonBeginsHour = 12;
        private const int s_afternoonEndsHour = 17;
        private const int s_eveningBeginsHour = 18;
        private const int s_eveningEndsHour = 21;

        /// <summary>
        /// Initialzies a new instance of the <see cref="OutingDefaultNameService"/> class.
        /// </summary>
        public OutingDefaultNameService(Func<string>? morningDriveStringProvider = null,
                                        Func<string>? afternoonDriveStringProvider = null,
                                        Func<string>? eveningDriveStringProvider = null,
                                        Func<string>? nightDriveStringProvider = null)
        {
            // The delegates are stored, not their results, so each Generate call invokes a
            // provider and reads the resource string again.
            m_morningDriveStringProvider = morningDriveStringProvider ?? (() => Resources.OutingNameService_MorningDrive);
            m_afternoonDriveStringProvider = afternoonDriveStringProvider ?? (() => Resources.OutingNameService_AfternoonDrive);
            m_eveningDriveStringProvider = eveningDriveStringProvider ?? (() => Resources.OutingNameService_EveningDrive);
            m_nightDriveStringProvider = nightDriveStringProvider ?? (() => Resources.OutingNameService_NightDrive);
        }

        /// <inheritdoc/>
        public string Generate(DateTime timestamp)
        {
            // depending on the time of day, generate the default name
            string outingName;
            // Only the hour is compared, in whatever DateTimeKind the timestamp carries. For
            // example, 11:59 gives morning, 12:00 afternoon, 21:30 evening, and both 22:00 and
            // 04:59 give night.
            if (timestamp.Hour >= s_morningBeginsHour && timestamp.Hour <= s_morningEndsHour)
                outingName = m_morningDriveStringProvider();
            else if (timestamp.Hour >= s_afternoonBeginsHour && timestamp.Hour <= s_afternoonEndsHour)
                outingName = m_afternoonDriveStringProvider();
            else if (timestamp.Hour >= s_eveningBeginsHour && timestamp.Hour <= s_eveningEndsHour)
                outingName = m_eveningDriveStringProvider();
            else
                outingName = m_nightDriveStringProvider();

            return outingName;
        }
    }
}
