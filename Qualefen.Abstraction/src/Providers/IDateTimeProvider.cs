using Autofac.Features.OwnedInstances;

namespace Qualefen.Providers {
    /// <summary>
    /// Represents a provider of <see cref="System.DateTime"/>.
    /// </summary>
    public interface IDateTimeProvider {
        /// <summary>
        /// Gets the UTC date and time.
        /// </summary>
        System.DateTime UtcNow {
            // UTC avoids shifts in local time zone and daylight time.
            get;
        }


    }
}
