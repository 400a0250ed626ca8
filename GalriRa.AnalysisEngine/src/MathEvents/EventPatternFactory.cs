/*
 * Builds an event pattern from a list of tags.
 */
namespace GalriRa.AnalysisEngine.MathEvents
{
    public delegate IEventPattern EventPatternFactory(params string[] tags);
}
