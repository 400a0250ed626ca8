/*
 * Data-free marker attribute that may be applied at most once to a class.
 */
using System;

#nullable enable

namespace Qualefen.Logging
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class TrackedEventsAttribute : Attribute
    {
        public TrackedEventsAttribute()
        {
        }
    }
}
