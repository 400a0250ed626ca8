/*
 * Holds, unchanged after construction, the settings for one group of math events: its input
 * configurations, an asynchronous function that turns an array of possibly null values into
 * events, a map of sub-group strings and an optional description.
 */
using GalriRa.AnalysisEngine.MathInputs.Config;
using System.Threading;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.MathEvents.Config
{
    public class MathEventGroupConfiguration : IMathEventGroupConfiguration
    {

        /// <summary>
        /// Throws ArgumentNullException when inputs, function or subGroups is null; only
        /// description may be null, and each reference is stored as given.
        /// </summary>
        public MathEventGroupConfiguration(IReadOnlyList<IMathInputConfiguration> inputs,
            Func<object?[], CancellationToken, Task<IEnumerable<Providers.Events.IEvent>>> function, IReadOnlyDictionary<string, string> subGroups, string? description = default)
        {
            Inputs = inputs ?? throw new ArgumentNullException(nameof(inputs));
            Description = description;
            MathFunction = function ?? throw new ArgumentNullException(nameof(function));
            SubGroups = subGroups ?? throw new ArgumentNullException(nameof(subGroups));
        }

        public IReadOnlyList<IMathInputConfiguration> Inputs { get; }

        /// <summary>
        /// User friendly description of math event usage
        /// </summary>
        public string? Description { get; }

        public Func<object?[], CancellationToken, Task<IEnumerable<Providers.Events.IEvent>>>
            MathFunction
        { get; }

        public IReadOnlyDictionary<string, string> SubGroups { get; }

    }
}
