/*
 * Reports the name of the current culture, read afresh on each access.
 */
using System.Globalization;

namespace GalriRa.Apps.Sessions
{
    public class CultureInfoSession : ICultureInfoSession
    {
        public string CurrentCultureName => CultureInfo.CurrentCulture.Name;
    }
}
