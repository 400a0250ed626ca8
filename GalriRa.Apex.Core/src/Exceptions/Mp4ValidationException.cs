/*
 * Exception for MP4 validation failures, inheriting the optional AdditionalDetails text and
 * offering the three standard constructors.
 */
namespace GalriRa.Apex.Core.Exceptions
{
    public class Mp4ValidationException : HelpfulException
    {
        public Mp4ValidationException()
        {
        }

        public Mp4ValidationException(string message) : base(message)
        {
        }

        public Mp4ValidationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
