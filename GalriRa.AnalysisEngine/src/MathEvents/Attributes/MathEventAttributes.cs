using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.MathEvents.Attributes;


/// <summary>
/// Stores information about groupings of math events
/// </summary>
public abstract class MathEventGroupAttributeBase : Attribute
{
    /// <summary>
    /// Every group and subgroup marker needs a tag, so a null, empty or whitespace tag fails at
    /// construction.
    /// </summary>
    protected MathEventGroupAttributeBase(string tag)
    {
        Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
    }

    /// <summary>
    /// Export tag for parameter
    /// </summary>
    public string Tag { get; }

    /// <summary>
    /// Math tree user friendly description of parameter
    /// </summary>
    public string? Description { get; set; }
}

/// <summary>
/// Gives overall information about the event or group of events
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
public sealed class MathEventGroupAttribute : MathEventGroupAttributeBase
{
    /// <summary>
    /// Only one group marker is allowed per method, describing the event as a whole.
    /// </summary>
    public MathEventGroupAttribute(string tag) : base(tag)
    {
    }
}

/// <summary>
/// Gives mapping information about the sub groups in the math event
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public sealed class MathEventSubGroupAttribute : MathEventGroupAttributeBase
{
    /// <summary>
    /// A method may carry several subgroup markers, one per subgroup tag.
    /// </summary>
    public MathEventSubGroupAttribute(string tag) : base(tag)
    {
    }
}
