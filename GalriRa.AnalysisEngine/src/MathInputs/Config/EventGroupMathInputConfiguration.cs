/*
 * Holds the tag of an event group that a math event group loads as an input; the tag is set once
 * at construction.
 */
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.MathInputs.Config
{
    public class EventGroupMathInputConfiguration : IEventGroupMathInputConfiguration
    {
        public EventGroupMathInputConfiguration(string tag)
        {
            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
        }

        public string Tag { get; }
    }
}
