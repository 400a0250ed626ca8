/*
 * Exception raised for export failures, keeping its base's optional AdditionalDetails and offering
 * the three standard constructors.
 */
namespace GalriRa.Apex.Core.Exceptions
{
    public class ExportException : HelpfulException
    {
        public ExportException()
        {
        }

        public ExportException(string message) : base(message)
        {
        }

        public ExportException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
