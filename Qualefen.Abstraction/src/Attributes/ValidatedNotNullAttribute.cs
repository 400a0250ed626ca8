using System;

namespace Qualefen.Attributes
{
    /// <summary>
    /// Marks a parameter that the method checks for null itself, so analysers treat it as not null afterwards.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class ValidatedNotNullAttribute : Attribute
    {
    }
}
