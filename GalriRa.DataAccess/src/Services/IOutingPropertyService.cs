using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.InternalDocuments;
using System;
using System.ComponentModel;
using Outing = GalriRa.DataAccess.InternalDocuments.Outing;

namespace GalriRa.DataAccess.Services
{
    /// <summary>
    /// Defines the contract for an <see cref="IOutingProperty"/> management service.
    /// </summary>
    public interface IOutingPropertyService
    {
        /// <summary>
        /// Attempts to extract the local created time from the provided outing internal document.
        /// </summary>
        /// <param name="outing">The outing internal document.</param>
        [Browsable(false)]
        (bool succeeded, DateTime localCreatedTimestamp) TryExtractLocalCreatedTime(Outing outing);

        /// <summary>
        /// Attempts to extract the local created time from the provided outing.
        /// </summary>
        /// <param name="outing">The outing to extract the local created timestamp from.</param>
        [Browsable(false)]
        (bool succeeded, DateTime localCreatedTimestamp) TryExtractLocalCreatedTime(IOuting outing);

        /// <summary>
        /// Converts Pi-Dash on-device LocalTime and LocalDate into a LocalCreatedTime for an IOuting.
        /// </summary>
        /// <param name="rawPdrLocalTime">The raw on-device local time.</param>
        /// <param name="rawPdrLocalDate">The raw on-device local date.</param>
        (bool succeeded, DateTime localCreatedTime) TryConvertToLocalCreatedTime(string? rawPdrLocalTime, string? rawPdrLocalDate);
    }
}
