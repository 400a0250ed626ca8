using System;
using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.Extensions
{
    /// <summary>
    /// Contains extensions that ease the interactions with <see cref="OutingTypeTag"/> instances.
    /// </summary>
    public static class OutingTypeTagExtensions
    {
        /// <summary>
        /// Determines whether or not the <see cref="OutingTypeTag"/> instance is valid.
        /// </summary>
        /// <param name="outingTypeTag">The <see cref="OutingTypeTag"/> instance.</param>
        /// <returns>Whether or not the instance of <see cref="OutingTypeTag"/> is valid.</returns>
        public static bool IsValid(this OutingTypeTag outingTypeTag)
        {
            try
            {
                // The comparison is ordinal and case-sensitive, so a value that differs only in
                // case is treated as invalid.
                return
                    outingTypeTag.Value == "com.qualefen.outingtype.autocross" ||
                    outingTypeTag.Value == "com.qualefen.outingtype.circuit" ||
                    outingTypeTag.Value == "com.qualefen.outingtype.dragrace" ||
                    outingTypeTag.Value == "com.qualefen.outingtype.rally" ||
                    outingTypeTag.Value == "com.qualefen.outingtype.none";
            }
            catch (InvalidOperationException)
            {
                // Happens when using the empty constructor.
                return false;
            }
        }
    }
}
