/*
 * Exception type with the standard message, inner-exception and parameterless constructors, adding
 * no state of its own beyond the base Exception.
 */
namespace GalriRa.DataAccess.Exceptions
{
    using System;

    public class StorageReservationException : Exception
    {
        public StorageReservationException(string message)
            : base(message)
        {
        }

        public StorageReservationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public StorageReservationException()
        {
        }
    }
}
