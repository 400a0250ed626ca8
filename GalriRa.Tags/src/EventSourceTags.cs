using System.CodeDom.Compiler;

namespace GalriRa.Tags
{
    /// <summary>
    /// Defines a set of event source tags knows to the Qualefen GalriRa parser.
    /// </summary>
    [GeneratedCode("GalriRa Code Generator", "2.0.1")]
    public static class EventSourceTags
    {
        /// <summary>Represents event groups from Qualefen's basic outing event group populator.</summary>
        public const string OutingEventGroupPopulator = "com.qualefen.eventsource.outingeventgrouppopulator";
    }
}
