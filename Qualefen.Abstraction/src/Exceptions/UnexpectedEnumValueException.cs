/*
 * Exception for an enum value with no handling case; besides the standard constructors it can
 * build its message from an argument name, a numeric value and the enum type.
 */
using System;
using System.Globalization;

namespace Qualefen.Exceptions
{
    public class UnexpectedEnumValueException : Exception
    {
        public UnexpectedEnumValueException()
            : this(null)
        {
        }

        public UnexpectedEnumValueException(string message)
            : base(message)
        {
        }

        public UnexpectedEnumValueException(string variableName, int value, Type enumClass)
            : this(ConstructMessage(variableName, value, enumClass))
        {

        }

        public UnexpectedEnumValueException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Formatted with the invariant culture; for ("rate", 42, typeof(PlaybackRate)) the message
        /// reads: The value for argument 'rate' (42) is invalid for Enum type 'PlaybackRate'.
        /// </summary>
        private static string ConstructMessage(string variableName, int value, Type enumClass)
        {
            return string.Format(CultureInfo.InvariantCulture, "The value for argument '{0}' ({1}) is invalid for Enum type '{2}'.",
                variableName, value, enumClass.Name);
        }
    }
}
