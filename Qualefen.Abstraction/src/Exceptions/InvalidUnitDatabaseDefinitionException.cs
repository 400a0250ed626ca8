/*
 * Exception type deriving from SystemException, with the standard parameterless, message, and
 * message-plus-inner-exception constructors, each passing straight to the base class.
 */
using System;

namespace Qualefen.Exceptions
{
    public class InvalidUnitDatabaseDefinitionException : SystemException
    {
        public InvalidUnitDatabaseDefinitionException()
        {
        }

        public InvalidUnitDatabaseDefinitionException(string message)
            : base(message)
        {
        }

        public InvalidUnitDatabaseDefinitionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
