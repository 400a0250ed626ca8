/*
 * Attribute for fields, at most once each, carrying a settable HasPotentialChildren flag that
 * defaults to false.
 */
using System;

namespace GalriRa.DataAccess.Mp4
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class FourCCDescriptorAttribute : Attribute
    {
        public FourCCDescriptorAttribute() { }

        public bool HasPotentialChildren { get; set; }
    }
}
