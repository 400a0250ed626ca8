using System;

namespace Qualefen.Attributes
{
    /// <summary>
    /// Marks a parameter that must not be null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class NotNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a string parameter that must be neither empty nor white space.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class NotEmptyOrWhiteSpaceAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a parameter whose object the method takes over and disposes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class DisposableAttribute : Attribute
    {
    }
}
